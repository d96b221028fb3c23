// Stand-in for the Unity engine core (UnityEngine): objects, components and transforms, the frame loop
// with its messages and coroutines, scenes, resources, input, time and the other engine services
// that src/ calls. Host (not Unity's) is the host side: it plays the engine's part for the example and
// the tests. Nothing is drawn: renderers, cameras and sounds keep their values; an animator's triggers scale
// its object as the host's clips say.
// Also Unity's value types and math, the inspector attributes, JsonUtility and PlayerPrefs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName;
		static int nextId;
		[NonSerialized] readonly int id = ++nextId;

		public virtual string name { get => objectName ?? ""; set => objectName = value; }
		public override string ToString() => name + " (" + GetType().Name + ")";
		public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
		public override int GetHashCode() => id;

		static bool IsNull(Object o) => o is null || o.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);

		public static Object Instantiate(Object original) => Cloner.Clone(original, null);
		public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent);
		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);

		public static void Destroy(Object obj)
		{
			if (obj == null) return;
			Host.destroyQueue.Add((obj, Time.time));
		}
		public static void DestroyImmediate(Object obj) => Host.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}
		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Host.roots.ToList().SelectMany(r => r.GetComponentsInChildren<T>()).ToArray();
		}
	}

	public class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool prefab, keep;
		[NonSerialized] internal bool active = true;
		public int layer;
		public string tag = "Untagged";

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			var tr = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			tr.gameObject = this;
			this.components.Add(tr);
			Host.roots.Add(this);
			foreach (var t in components)
				if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		internal bool IsPrefab => transform.root.gameObject.prefab;
		internal bool Live => activeInHierarchy && !IsPrefab;

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = Live;
			active = value;
			if (was && !Live) Host.Deactivated(this);
			else if (!was && Live) Host.Activated(this);
		}

		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform))
			{
				if (!(transform is RectTransform)) transform.BecomeRect();
				return transform;
			}
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			Cloner.Deserialize(c);
			components.Add(c);
			if (Live) Host.Wake(c);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(transform, list, includeInactive);
			return list.ToArray();
		}
		static void Collect<T>(Transform t, List<T> list, bool includeInactive)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy) return;
			list.AddRange(t.gameObject.components.OfType<T>());
			foreach (var child in t.children.ToList()) Collect(child, list, includeInactive);
		}
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
			{
				var c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject owner;
		public GameObject gameObject { get => owner; internal set => owner = value; }
		public Transform transform => owner.transform;
		public override string name { get => owner.name; set => owner.name = value; }
		public bool CompareTag(string t) => owner.tag == t;
		public T GetComponent<T>() => owner.GetComponent<T>();
		public T[] GetComponents<T>() => owner.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
		public void SendMessage(string methodName)
		{
			// A script that lacks the method is skipped silently here, while Unity's SendMessage,
			// with its default RequireReceiver option, logs an error when no component of the
			// object receives the message.
			foreach (var c in owner.components.OfType<MonoBehaviour>().ToList()) Host.Call(c, methodName);
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled
		{
			get => m_Enabled;
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (owner != null && owner.Live && this is MonoBehaviour mb)
				{
					if (value) Host.Wake(mb);
					else if (mb.enabledSent) { mb.enabledSent = false; Host.Call(mb, "OnDisable"); }
				}
			}
		}
		// As in Unity, a script counts from its OnEnable on (not while its object's activation has yet to reach it).
		public bool isActiveAndEnabled => enabled && owner != null && owner.activeInHierarchy && (!(this is MonoBehaviour mb) || mb.enabledSent);
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started, enabledSent;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			if (!gameObject.Live)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine);
			Host.coroutines.Add(co);
			co.Step();
			return co;
		}
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Host.Find(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
			return StartCoroutine(routine);
		}
		public void StopCoroutine(IEnumerator routine) { foreach (var c in Host.coroutines.Where(c => c.owner == this && c.Root == routine)) c.done = true; }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Time.time + time));
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			var so = (T)Activator.CreateInstance(typeof(T), true);
			Host.Call(so, "Awake");
			Host.Call(so, "OnEnable");
			return so;
		}
	}

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) => this.seconds = seconds; }
	public class WaitForEndOfFrame : YieldInstruction { }
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		object wait;
		float waitUntil;
		int waitFrame;
		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
		internal IEnumerator Root => stack.Last();
		internal bool EndOfFrame => wait is WaitForEndOfFrame;

		internal bool Ready()
		{
			switch (wait)
			{
				case null: return Time.frameCount > waitFrame;
				case WaitForSeconds _: return Time.time >= waitUntil;
				case Coroutine c: return c.done;
				case AsyncOperation op: return op.isDone;
				case CustomYieldInstruction y: return !y.keepWaiting;
				default: return Time.frameCount > waitFrame;
			}
		}

		internal void Step()
		{
			while (!done)
			{
				if (owner == null || !owner.gameObject.Live) { done = true; return; }
				bool more;
				try { more = stack.Peek().MoveNext(); }
				catch (Exception e) { Debug.LogException(e); done = true; return; }
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) { done = true; return; }
					continue;
				}
				var y = stack.Peek().Current;
				wait = y;
				waitFrame = Time.frameCount;
				if (y is WaitForSeconds w) waitUntil = Time.time + w.seconds;
				else if (y is IEnumerator e && !(y is CustomYieldInstruction)) { stack.Push(e); wait = null; continue; }
				else if (y is CustomYieldInstruction c && !c.keepWaiting) continue;
				return;
			}
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string scene;
		internal int startFrame = Time.frameCount;
		internal bool loaded;
		public bool allowSceneActivation = true;
		public bool isDone => loaded;
		public float progress => loaded ? 1f : Time.frameCount > startFrame ? 0.9f : 0f;
		internal void Tick()
		{
			if (!loaded && allowSceneActivation && Time.frameCount > startFrame)
			{
				loaded = true;
				Host.LoadNow(scene);
			}
		}
	}

	public static class Host
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
		internal static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
		internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
		internal static string activeScene = "", pendingScene;
		internal static int building;
		internal static bool inFrame;
		static bool quit;
		internal static readonly List<string> sceneNames = new List<string>();
		static float fixedTime;
		static Collider2D hovered;
		internal static Vector3 lastMouse;
		static string dataPath;

		public static readonly List<string> Errors = new List<string>();
		public static readonly List<string> Logs = new List<string>();
		public static readonly List<string> OpenedUrls = new List<string>();
		public static readonly List<string> Sounds = new List<string>();
		public static bool QuitRequested;
		public static Vector3 MousePosition;
		/// <summary>The UI object under the pointer, which the event system's raycast would find: no rects are laid out here.</summary>
		public static GameObject PointerOver;

		public static string DataPath
		{
			get => dataPath ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game");
			set => dataPath = value;
		}

		public static void Press(KeyCode key) { pressed.Add(key); held.Add(key); }
		public static void Release(KeyCode key) { released.Add(key); held.Remove(key); }
		public static void MouseDown(int button) => Press(KeyCode.Mouse0 + button);
		public static void MouseUp(int button) => Release(KeyCode.Mouse0 + button);

		public static void AddScene(string name, Action build)
		{
			scenes[name] = build;
			if (!sceneNames.Contains(name)) sceneNames.Add(name);
		}
		public static void AddResource(string path, Object obj)
		{
			if (obj is GameObject go) Prefab(go);
			resources[path] = obj;
		}
		/// <summary>Takes a tree out of the scene: it gets no messages until it is instantiated.</summary>
		public static GameObject Prefab(GameObject go)
		{
			go.transform.SetParent(null);
			go.prefab = true;
			roots.Remove(go);
			return go;
		}

		/// <summary>Builds objects as a scene file would: their fields are set before Awake runs.</summary>
		public static void Build(Action build)
		{
			building++;
			try { build(); }
			finally { building--; }
			if (building == 0)
				foreach (var go in SceneObjects().ToList())
					if (go.Live) foreach (var c in go.components.OfType<MonoBehaviour>().ToList()) Wake(c);
		}

		public static void Reset()
		{
			foreach (var go in roots.ToList()) DestroyNow(go);
			roots.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); loads.Clear();
			scenes.Clear(); resources.Clear(); held.Clear(); down.Clear(); up.Clear(); pressed.Clear(); released.Clear();
			Errors.Clear(); Logs.Clear(); OpenedUrls.Clear(); Sounds.Clear();
			QuitRequested = quit = false; PointerOver = null; MousePosition = lastMouse = Vector3.zero; hovered = null;
			activeScene = ""; pendingScene = null; fixedTime = 0;
			Time.Reset();
			DG.Tweening.DOTween.Clear();
		}

		/// <summary>The game quits (Application.Quit, or the window closed), at the end of the frame when called in one:
		/// the window loses focus (OnApplicationFocus(false)), OnApplicationQuit, then OnDisable for every script,
		/// child before parent, then every object is destroyed, parent before child (OnDestroy).</summary>
		public static void Quit()
		{
			QuitRequested = true;
			if (inFrame || quit) return;
			quit = true;
			Broadcast("OnApplicationFocus");
			Broadcast("OnApplicationQuit");
			var all = roots.ToList();
			all.ForEach(go => Deactivated(go, childFirst: true));
			all.ForEach(DestroyNow);
		}

		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds - 1e-4f; t += 1f / 60f) Frame();
		}

		public static void Frame()
		{
			inFrame = true;
			try { Tick(1f / 60f); }
			finally { inFrame = false; }
			if (QuitRequested) Quit();
		}

		static void Tick(float dt)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = dt;
			float scaled = dt * Time.timeScale;
			down.Clear(); up.Clear();
			down.UnionWith(pressed); up.UnionWith(released);
			pressed.Clear(); released.Clear();

			Starts();
			fixedTime += scaled;
			Time.deltaTime = Time.fixedDeltaTime;
			while (fixedTime >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedTime -= Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
			}
			Time.deltaTime = scaled;
			Time.time += scaled;
			Mouse();
			Starts();
			Broadcast("Update");
			// Tweens advance in the Update phase (the plug-in ticks them from a script's Update), before coroutines resume.
			DG.Tweening.DOTween.Step(scaled);
			foreach (var i in invokes.Where(i => i.time <= Time.time).ToList())
			{
				invokes.Remove(i);
				// A method name the target lacks is dropped silently here, while Unity's Invoke
				// logs an error that the method couldn't be called.
				if (i.target != null) Call(i.target, i.method);
			}
			RunCoroutines(false);
			Broadcast("LateUpdate");
			RunCoroutines(true);
			foreach (var op in loads.ToList()) op.Tick();
			loads.RemoveAll(op => op.isDone);
			foreach (var d in destroyQueue.Where(d => d.time <= Time.time).ToList())
			{
				destroyQueue.Remove(d);
				DestroyNow(d.obj);
			}
			if (pendingScene != null) { var s = pendingScene; pendingScene = null; LoadNow(s); }
			lastMouse = MousePosition;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var c in coroutines.ToList())
				if (!c.done && c.EndOfFrame == endOfFrame && (endOfFrame || c.Ready())) c.Step();
			coroutines.RemoveAll(c => c.done);
		}

		static void Mouse()
		{
			var hit = Physics2D.Hit(MousePosition);
			if (hit != hovered)
			{
				if (hovered != null) Send(hovered.gameObject, "OnMouseExit");
				hovered = hit;
				if (hit != null) Send(hit.gameObject, "OnMouseEnter");
			}
			if (hit != null)
			{
				if (Input.GetMouseButtonDown(0)) Send(hit.gameObject, "OnMouseDown");
				if (hit != null) Send(hit.gameObject, "OnMouseOver");
			}
		}

		static void Send(GameObject go, string message)
		{
			foreach (var c in go.components.OfType<MonoBehaviour>().ToList())
				if (c.enabled) Call(c, message);
		}

		static void Starts()
		{
			foreach (var mb in Behaviours().Where(b => !b.started).ToList())
			{
				if (mb.started || !mb.isActiveAndEnabled || Doomed(mb)) continue;
				mb.started = true;
				var r = Call(mb, "Start");
				if (r is IEnumerator e) mb.StartCoroutine(e);
			}
		}

		// A script destroyed (itself, its object or a parent) before it starts, as a second Main in its Awake, gets no Start.
		static bool Doomed(Component c)
		{
			for (var t = c.transform; t != null; t = t.parent)
				if (destroyQueue.Exists(d => d.time <= Time.time && (ReferenceEquals(d.obj, c) || ReferenceEquals(d.obj, t.gameObject)))) return true;
			return false;
		}

		/// <summary>Sends a message to every active and enabled script of the scene, as the engine does.</summary>
		internal static void Broadcast(string message)
		{
			foreach (var mb in Behaviours().ToList())
				if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Call(mb, message);
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (var r in roots.ToList())
				foreach (var t in r.GetComponentsInChildren<Transform>(true))
					yield return t.gameObject;
		}

		// The active scripts, walking only active objects (inactive forms hold many).
		static IEnumerable<MonoBehaviour> Behaviours() => roots.ToList().SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>());

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static MethodInfo Find(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return methods[(type, name)] = m;
		}

		internal static object Call(object target, string name)
		{
			var m = Find(target.GetType(), name);
			if (m == null) return null;
			var ps = m.GetParameters();
			var arg = ps.Length == 1 && ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null;
			try { return m.Invoke(target, ps.Length == 1 ? new[] { arg } : null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		internal static void Wake(Component c)
		{
			if (building > 0 || !(c is MonoBehaviour mb) || mb.destroyed) return;
			if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
			if (mb.enabled && !mb.enabledSent && mb.owner.Live) { mb.enabledSent = true; Call(mb, "OnEnable"); }
		}

		internal static void Activated(GameObject go)
		{
			if (building > 0) return;
			foreach (var t in go.GetComponentsInChildren<Transform>())
				foreach (var c in t.gameObject.components.OfType<MonoBehaviour>().ToList()) Wake(c);
		}

		/// <summary>OnDisable for the scripts of an object and its children: parent first, as SetActive(false) does,
		/// or child first, as a scene torn down does.</summary>
		internal static void Deactivated(GameObject go, bool childFirst = false)
		{
			var all = go.GetComponentsInChildren<Transform>(true);
			foreach (var t in childFirst ? Enumerable.Reverse(all) : all)
				foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().ToList())
					Disable(mb);
		}

		static void Disable(MonoBehaviour mb)
		{
			foreach (var c in coroutines.Where(c => c.owner == mb)) c.done = true;
			if (mb.enabledSent) { mb.enabledSent = false; Call(mb, "OnDisable"); }
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
				foreach (var c in go.components.ToList()) DestroyComponent(c);
				go.transform.SetParent(null);
				roots.Remove(go);
				go.destroyed = true;
			}
			else if (obj is Component c)
			{
				if (c is Transform) DestroyNow(c.gameObject);
				else { DestroyComponent(c); c.gameObject.components.Remove(c); }
			}
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				Disable(mb);
				invokes.RemoveAll(i => i.target == mb);
				if (mb.awoken) Call(mb, "OnDestroy");
			}
			c.destroyed = true;
		}

		internal static void LoadScene(string name)
		{
			if (inFrame) pendingScene = name;
			else LoadNow(name);
		}

		internal static void LoadNow(string name)
		{
			foreach (var go in roots.ToList())
				if (!go.keep) DestroyNow(go);
			activeScene = name;
			if (scenes.TryGetValue(name, out var build)) Build(build);
			else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
		}
	}

	/// <summary>Instantiate: clones a tree with its components' serialized fields, pointing inner references at the clones.</summary>
	static class Cloner
	{
		internal static Object Clone(Object original, Transform parent)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is ScriptableObject so)
			{
				var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
				CopyFields(so, copy, new Dictionary<object, object>());
				copy.name = so.name + "(Clone)";
				return copy;
			}
			var source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>();
			Host.building++;
			GameObject clone;
			try
			{
				clone = CloneTree(source, map);
				clone.name = source.name + "(Clone)";
				if (parent != null) clone.transform.SetParent(parent, false);
				foreach (var pair in map.ToList())
					if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
			}
			finally { Host.building--; }
			if (Host.building == 0) Host.Activated(clone);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			var go = new GameObject(source.name);
			map[source] = go;
			go.layer = source.layer;
			go.tag = source.tag;
			go.active = source.active;
			var st = source.transform;
			if (st is RectTransform) go.transform.BecomeRect();
			var tr = go.transform;
			tr.CopyFrom(st);
			map[st] = tr;
			foreach (var c in source.components.Skip(1))
			{
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (var child in st.children)
				CloneTree(child.gameObject, map).transform.SetParent(tr, false);
			return go;
		}

		/// <summary>As the serializer does: a serialized field of a list, array or [Serializable] class is never null.</summary>
		internal static void Deserialize(object o)
		{
			foreach (var f in Fields(o.GetType()))
			{
				var t = f.FieldType;
				if (f.GetValue(o) != null || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType || !Serializable(t) || f.DeclaringType.Assembly == typeof(Object).Assembly) continue;
				var v = t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : New(t);
				f.SetValue(o, v);
				if (!t.IsArray && !(v is IList)) Deserialize(v);
			}
		}

		// As the serializer: the default constructor when there is one, else an object left uninitialized.
		static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
			? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.DeclaringType.Assembly == typeof(Object).Assembly))
						yield return f;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			foreach (var f in Fields(from.GetType()))
			{
				if (f.DeclaringType.Assembly != typeof(Object).Assembly && !Serializable(f.FieldType)) continue;
				f.SetValue(to, Value(f.GetValue(from), map));
			}
		}

		static bool Serializable(Type t) =>
			t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)
			|| t.IsArray && t.GetArrayRank() == 1 && Serializable(t.GetElementType())
			|| t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0])
			|| t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !(t.IsGenericType && !t.Namespace.StartsWith("UnityEngine"));

		static object Value(object v, Dictionary<object, object> map)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var m) ? m : o;
				case string _: return v;
				case Delegate d:
					if (d.GetInvocationList().Length == 1 && d.Target != null && map.TryGetValue(d.Target, out var target))
						return Delegate.CreateDelegate(d.GetType(), target, d.Method);
					return d;
			}
			var t = v.GetType();
			if (t.IsValueType) return v;
			if (map.TryGetValue(v, out var done)) return done;
			if (v is Array a)
			{
				var copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Value(a.GetValue(i), map), i);
				return copy;
			}
			if (v is IList list && t.IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(t);
				foreach (var item in list) copy.Add(Value(item, map));
				return copy;
			}
			if (!t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(Object).Assembly) return v;
			var clone = New(t);
			map[v] = clone;
			CopyFields(v, clone, map);
			return clone;
		}
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentT;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		internal void CopyFrom(Transform t) { localPosition = t.localPosition; localScale = t.localScale; localRotation = t.localRotation; }

		internal void BecomeRect()
		{
			var rt = new RectTransform { owner = owner };
			rt.CopyFrom(this);
			owner.components[0] = rt;
			rt.parentT = parentT;
			if (parentT != null) parentT.children[parentT.children.IndexOf(this)] = rt;
			foreach (var c in children) { c.parentT = rt; rt.children.Add(c); }
		}

		public Vector3 position
		{
			// Only the parents' positions are added here. Unity's position also applies each
			// parent's rotation and scale, so the two differ under a rotated or scaled parent.
			get => parentT == null ? localPosition : parentT.position + localPosition;
			set => localPosition = parentT == null ? value : value - parentT.position;
		}
		/// <summary>
		/// eulerAngles here reads and writes the local rotation. Unity's eulerAngles is the world
		/// rotation, which includes every parent's rotation.
		/// </summary>
		public Vector3 eulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

		public Transform parent { get => parentT; set => SetParent(value); }
		public Transform root => parentT == null ? this : parentT.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentT) return;
			bool wasLive = owner.Live;
			var world = position;
			if (parentT != null) parentT.children.Remove(this);
			else Host.roots.Remove(owner);
			parentT = p;
			if (p != null) p.children.Add(this);
			else if (!owner.destroyed) Host.roots.Add(owner);
			if (worldPositionStays) position = world;
			if (wasLive && !owner.Live) Host.Deactivated(owner);
			else if (!wasLive && owner.Live) Host.Activated(owner);
		}
		public Transform Find(string n)
		{
			var t = this;
			foreach (var part in n.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public int GetSiblingIndex() => parentT == null ? Host.roots.IndexOf(owner) : parentT.children.IndexOf(this);
		public void SetSiblingIndex(int index)
		{
			var list = parentT?.children;
			// On a root object this does nothing here, while Unity reorders the root among the
			// scene's root objects.
			if (list == null) return;
			list.Remove(this);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
		}
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
		public void Translate(float x, float y, float z) => position += new Vector3(x, y, z);
		public void Rotate(float x, float y, float z) => localEulerAngles += new Vector3(x, y, z);
		/// <summary>
		/// TransformPoint only offsets the point by the position here. Unity also applies the
		/// transform's rotation and scale to the point.
		/// </summary>
		public Vector3 TransformPoint(Vector3 p) => position + p;
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
		public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
	}

	public static class RectTransformUtility
	{
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			// Only the rect's position is subtracted here, with the camera, rotation, scale and
			// pivot ignored, and the result is always true. Unity projects the point through the
			// camera onto the rect's plane and returns false when that ray misses the plane.
			localPoint = (Vector2)((Vector3)screenPoint - rect.position);
			return true;
		}
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			// The screen point is returned unchanged as the world point here, while Unity casts it
			// through the camera onto the rect's plane.
			worldPoint = screenPoint;
			return true;
		}
	}

	public static class Time
	{
		public static float time, deltaTime, unscaledDeltaTime;
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static int frameCount;
		internal static void Reset() { time = deltaTime = unscaledDeltaTime = 0; fixedDeltaTime = 0.02f; timeScale = 1; frameCount = 0; }
	}

	public enum TouchPhase { Began, Moved }
	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static bool simulateMouseWithTouches;
		public static Vector3 mousePosition => Host.MousePosition;
		/// <summary>
		/// No touches are ever reported here: the count is 0 and GetTouch gives an empty Touch,
		/// whereas Unity reports the device's touches.
		/// </summary>
		public static int touchCount => 0;
		public static Touch GetTouch(int index) => new Touch();
		public static bool GetKey(KeyCode key) => Host.held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => Host.down.Contains(key);
		public static bool GetKeyDown(string name) => GetKeyDown(Key(name));
		static KeyCode Key(string name) => name.Length == 1 && char.IsLetterOrDigit(name[0])
			? (char.IsDigit(name[0]) ? KeyCode.Alpha0 + (name[0] - '0') : KeyCode.A + (char.ToLower(name[0]) - 'a'))
			: (KeyCode)Enum.Parse(typeof(KeyCode), name.Replace(" ", ""), true);
		public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonUp(int button) => Host.up.Contains(KeyCode.Mouse0 + button);
		public static bool anyKey => Host.held.Count > 0;
		public static bool anyKeyDown => Host.down.Count > 0;
		/// <summary>
		/// Only "Mouse X" and "Mouse Y" are known here, and they give the raw change in position
		/// since the last frame; any other name gives 0. Unity reads the axes set up in its input
		/// manager, scaled by their sensitivity, and throws for a name that is not set up.
		/// </summary>
		public static float GetAxis(string axisName) => axisName == "Mouse X" ? Host.MousePosition.x - Host.lastMouse.x : axisName == "Mouse Y" ? Host.MousePosition.y - Host.lastMouse.y : 0f;
	}

	public struct Resolution { public int width, height; }

	public static class Screen
	{
		public static int width = 1920, height = 1080;
		public static bool fullScreen = true;
		/// <summary>
		/// A fixed list of two sizes, while Unity lists the modes the display supports.
		/// </summary>
		public static Resolution[] resolutions => new[] { new Resolution { width = 1280, height = 720 }, new Resolution { width = 1920, height = 1080 } };
		public static Resolution currentResolution => new Resolution { width = width, height = height };
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
	}

	public static class Cursor { public static bool visible = true; }

	public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static bool isMobilePlatform => false;
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static int targetFrameRate = -1;
		public static bool runInBackground;
		public static string productName = "Game";
		public static string persistentDataPath => Host.DataPath;
		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		/// <summary>
		/// The URL is only recorded in Host.OpenedUrls here; Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) => Host.OpenedUrls.Add(url);
		public static void Quit() => Host.Quit();
		[Obsolete] public static AsyncOperation LoadLevelAsync(string name) => SceneManager.LoadSceneAsync(name);
	}

	public static class Debug
	{
		public static bool isDebugBuild => false;
		public static void Log(object message) { Host.Logs.Add(message?.ToString()); }
		public static void LogWarning(object message) => Log("Warning: " + message);
		public static void LogError(object message)
		{
			Host.Logs.Add("Error: " + message);
			Host.Errors.Add(message?.ToString());
		}
		public static void LogException(Exception exception) => LogError(exception?.ToString());
	}

	public static class LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Board", "UIGlobal" };
		public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
	}

	public static class Resources
	{
		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (Host.resources.TryGetValue(path, out var obj)) return systemTypeInstance.IsInstanceOfType(obj) ? obj : null;
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
			foreach (var ext in new[] { ".txt", ".json" })
			{
				var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
				if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
			}
			return null;
		}
		/// <summary>
		/// Nothing is unloaded here and the returned operation is done at once, while Unity's
		/// operation completes only after the unload has run.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { loaded = true };
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		internal TextAsset(byte[] bytes) => data = bytes;
		public string text => System.Text.Encoding.UTF8.GetString(data);
		public byte[] bytes => data;
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public bool LoadImage(byte[] data)
		{
			// Only the image size is read from the header here, and no pixels are decoded. Other
			// data the check accepts leaves the texture's size as it was, while Unity decodes the
			// image and resizes the texture to fit it.
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == 'P')
			{
				width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
				return true;
			}
			return data[0] == 0xFF && data[1] == 0xD8;
		}
	}

	public class Sprite : Object
	{
		public Rect rect;
		/// <summary>
		/// Only the rect is kept; the texture, pivot and pixelsPerUnit are ignored, whereas Unity's
		/// sprite holds them.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) => new Sprite { rect = rect };
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Color color { get => colors.TryGetValue("_Color", out var c) ? c : Color.white; set => SetColor("_Color", value); }
		public void SetColor(string name, Color value) => colors[name] = value;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public Material material = new Material();
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public struct Ray
	{
		public Vector3 origin;
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// The ray gets only an origin, set back on z, and no direction, unlike Unity's ray, which
		/// runs from the camera through the point.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position) => new Ray { origin = new Vector3(position.x, position.y, -1000f) };
		/// <summary>
		/// Screen and world points are the same here, with no projection, while Unity maps them
		/// through the camera's position and projection.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) => position;
		public Vector3 WorldToScreenPoint(Vector3 position) => position;
		public Vector3 ViewportToWorldPoint(Vector3 position) => new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
		public Vector3 WorldToViewportPoint(Vector3 position) => new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}

	public class Collider2D : Behaviour
	{
		public Vector2 size = new Vector2(1, 1);
		public bool OverlapPoint(Vector2 point)
		{
			// The box is centred on the object's position and has the size as set. The collider's
			// offset and the transform's scale and rotation, which Unity applies, are ignored.
			var c = (Vector2)transform.position;
			return Math.Abs(point.x - c.x) <= size.x / 2 && Math.Abs(point.y - c.y) <= size.y / 2;
		}
	}
	public class BoxCollider2D : Collider2D { }
	public class Collider : Behaviour { }

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Transform transform => collider != null ? collider.transform : null;
		public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
	}

	public static class Physics2D
	{
		internal static Collider2D Hit(Vector2 point) => Object.FindObjectsOfType<Collider2D>()
			.Where(c => c.enabled && c.OverlapPoint(point)).OrderBy(c => c.transform.position.z).FirstOrDefault();
		public static RaycastHit2D GetRayIntersection(Ray ray) => new RaycastHit2D { collider = Hit(ray.origin) };
	}

	public class ParticleSystem : Component
	{
		bool playing;
		/// <summary>
		/// particleCount is 1 while playing and 0 otherwise, and Stop ends it at once. In Unity the
		/// count is the number of live particles, which can outlive Stop until they expire.
		/// </summary>
		public int particleCount => playing ? 1 : 0;
		public void Play() => playing = true;
		public void Stop() => playing = false;
		public void Stop(bool withChildren) => playing = false;
		public bool IsAlive(bool withChildren) => playing;
	}

	public struct AnimatorStateInfo
	{
		public float normalizedTime;
	}

	public class Animator : Behaviour
	{
		[NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		[NonSerialized] public readonly List<string> Triggers = new List<string>();
		[NonSerialized] float stateTime;
		/// <summary>Host side, the controller's clips: what the state a trigger leads to scales (the object or a child) and the local scale it gives.</summary>
		[NonSerialized] public readonly Dictionary<string, (Transform target, Vector3 scale)> Scales = new Dictionary<string, (Transform, Vector3)>();
		public void SetTrigger(string name)
		{
			Triggers.Add(name);
			if (Scales.TryGetValue(name, out var clip)) clip.target.localScale = clip.scale;
		}
		public void SetBool(string name, bool value) => parameters[name] = value;
		public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool)v;
		public void SetInteger(string name, int value) => parameters[name] = value;
		/// <summary>
		/// Play only stores normalizedTime, which GetCurrentAnimatorStateInfo then returns
		/// unchanged. In Unity the state switches and its normalized time advances every frame.
		/// </summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => stateTime = normalizedTime;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { normalizedTime = stateTime };
	}

	public class Animation : Behaviour
	{
		/// <summary>
		/// Nothing plays or blends here, unlike Unity's CrossFade.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) { }
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public bool mute;
	}

	/// <summary>A real HTTP GET (or file:// read) that finishes in the background.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly System.Net.Http.HttpClient http = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly System.Threading.Tasks.Task<byte[]> task;
		public WWW(string url)
		{
			task = url.StartsWith("file://")
				? System.Threading.Tasks.Task.Run(() => File.ReadAllBytes(new Uri(url).LocalPath))
				: Fetch(url);
		}
		// An HTTP error status keeps its body, as in Unity; error then reads e.g. "404 Not Found".
		string httpError;
		async System.Threading.Tasks.Task<byte[]> Fetch(string url)
		{
			using var response = await http.GetAsync(url);
			if ((int)response.StatusCode >= 400) httpError = (int)response.StatusCode + " " + response.ReasonPhrase;
			return await response.Content.ReadAsByteArrayAsync();
		}
		public bool isDone => task.IsCompleted;
		public override bool keepWaiting => !isDone;
		public string error => task.IsFaulted ? task.Exception.InnerException.Message : isDone ? httpError : null;
		public byte[] bytes => task.IsCompletedSuccessfully ? task.Result : new byte[0];
		public string text => System.Text.Encoding.UTF8.GetString(bytes);
		public Texture2D texture
		{
			get
			{
				var t = new Texture2D(2, 2);
				t.LoadImage(bytes);
				return t;
			}
		}
		public static string EscapeURL(string s) => Uri.EscapeDataString(s);
		public void Dispose() { }
	}

	[Serializable]
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
		public static float Distance(Vector2 a, Vector2 b) { float dx = a.x - b.x, dy = a.y - b.y; return (float)Math.Sqrt(dx * dx + dy * dy); }
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static bool operator ==(Vector2 a, Vector2 b) { float dx = a.x - b.x, dy = a.y - b.y; return dx * dx + dy * dy < 9.99999944E-11f; }
		public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public override bool Equals(object o) => o is Vector2 v && x == v.x && y == v.y;
		public override int GetHashCode() => HashCode.Combine(x, y);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
	}

	[Serializable]
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static bool operator ==(Vector3 a, Vector3 b) { Vector3 d = a - b; return d.x * d.x + d.y * d.y + d.z * d.z < 9.99999944E-11f; }
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals(object o) => o is Vector3 v && x == v.x && y == v.y && z == v.z;
		public override int GetHashCode() => HashCode.Combine(x, y, z);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
	}

	[Serializable]
	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		// Unity's order: z, then x, then y.
		public static Quaternion Euler(Vector3 e)
		{
			double h = Math.PI / 360;
			double cx = Math.Cos(e.x * h), sx = Math.Sin(e.x * h), cy = Math.Cos(e.y * h), sy = Math.Sin(e.y * h), cz = Math.Cos(e.z * h), sz = Math.Sin(e.z * h);
			return new Quaternion((float)(sx * cy * cz + cx * sy * sz), (float)(cx * sy * cz - sx * cy * sz),
				(float)(cx * cy * sz - sx * sy * cz), (float)(cx * cy * cz + sx * sy * sz));
		}

		public Vector3 eulerAngles
		{
			get
			{
				double sinX = Math.Clamp(2.0 * (w * x - y * z), -1, 1);
				double ex = Math.Asin(sinX);
				double ey = Math.Atan2(2.0 * (x * z + w * y), 1 - 2.0 * (x * x + y * y));
				double ez = Math.Atan2(2.0 * (x * y + w * z), 1 - 2.0 * (x * x + z * z));
				return new Vector3(Deg(ex), Deg(ey), Deg(ez));
			}
		}
		static float Deg(double r) { float d = (float)(r * 180 / Math.PI) % 360; return d < 0 ? d + 360 : d; }
	}

	[Serializable]
	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color(1, 1, 1, 1);
		public static Color black => new Color(0, 0, 0, 1);
		public static Color red => new Color(1, 0, 0, 1);
		public static Color yellow => new Color(1, 0.921568632f, 0.0156862754f, 1);
		public static Color Lerp(Color x, Color y, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
		}
		public static bool operator ==(Color p, Color q)
		{
			float dr = p.r - q.r, dg = p.g - q.g, db = p.b - q.b, da = p.a - q.a;
			return dr * dr + dg * dg + db * db + da * da < 9.99999944E-11f;
		}
		public static bool operator !=(Color p, Color q) => !(p == q);
		public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		public override bool Equals(object o) => o is Color c && r == c.r && g == c.g && b == c.b && a == c.a;
		public override int GetHashCode() => HashCode.Combine(r, g, b, a);
	}

	[Serializable]
	public struct Color32
	{
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	[Serializable]
	public struct Rect
	{
		public float width;
		/// <summary>
		/// Only width is kept here; x, y and height are dropped, while Unity's Rect stores all four
		/// values.
		/// </summary>
		public Rect(float x, float y, float width, float height) => this.width = width;
	}

	public static class Mathf
	{
		public static bool Approximately(float a, float b) =>
			Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8);
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
		public static float Clamp01(float v) => Clamp(v, 0, 1);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static int Min(int a, int b) => a < b ? a : b;
		// Math.Round rounds halves to even, as Unity does.
		public static int RoundToInt(float f) => (int)Math.Round(f);
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		public static void InitState(int seed) { rng = new System.Random(seed); }
		// Max is exclusive for ints (min when max <= min) and inclusive for floats.
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
	}

	public enum KeyCode
	{
		Return = 13, Escape = 27, Plus = 43, Minus = 45,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		KeypadMinus = 269, KeypadPlus = 270,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Mouse0 = 323,
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
	[AttributeUsage(AttributeTargets.Class)]
	public class CreateAssetMenuAttribute : Attribute { public string fileName; public string menuName; public int order; }

	// Unity's rules: public and [SerializeField] instance fields (base class first), not [NonSerialized],
	// readonly or const; no properties. Nested [Serializable] classes/structs, lists and arrays of them;
	// enums as numbers; a null string is written "" and a null nested object as a default instance.
	public static class JsonUtility
	{
		const int MaxDepth = 10;
		static readonly Assembly Engine = typeof(JsonUtility).Assembly;

		public static string ToJson(object obj)
		{
			if (obj == null) return "";
			var ms = new MemoryStream();
			using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				WriteObject(w, obj, 0);
			return Encoding.UTF8.GetString(ms.ToArray());
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
			if (string.IsNullOrWhiteSpace(json)) return;
			JsonDocument doc;
			try { doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true }); }
			catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
			using (doc)
			{
				if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON parse error: the root is not an object.");
				ReadObject(doc.RootElement, objectToOverwrite, 0);
			}
		}

		static IEnumerable<FieldInfo> Fields(Type t)
		{
			var chain = new List<Type>();
			for (; t != null && t != typeof(object) && t != typeof(ValueType) && t.Assembly != Engine; t = t.BaseType) chain.Insert(0, t);
			if (t != null && t.Assembly == Engine && t.IsValueType) chain.Add(t); // the value types above
			foreach (var type in chain)
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && Supported(f.FieldType))
						yield return f;
		}

		static Type Element(Type t) =>
			t.IsArray ? (t.GetArrayRank() == 1 ? t.GetElementType() : null)
			: t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

		static bool Simple(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string);

		static bool Custom(Type t) =>
			t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsEnum && !t.IsPrimitive
			&& t.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(t);

		static bool Supported(Type t)
		{
			if (Simple(t) || Custom(t)) return true;
			Type e = Element(t);
			return e != null && Element(e) == null && (Simple(e) || Custom(e));
		}

		static object Create(Type t)
		{
			if (t.IsValueType) return Activator.CreateInstance(t);
			if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(t, true);
			return RuntimeHelpers.GetUninitializedObject(t);
		}

		static void WriteObject(Utf8JsonWriter w, object obj, int depth)
		{
			w.WriteStartObject();
			foreach (var f in Fields(obj.GetType()))
			{
				if (depth >= MaxDepth && !Simple(f.FieldType)) continue;
				w.WritePropertyName(f.Name);
				WriteValue(w, f.FieldType, f.GetValue(obj), depth + 1);
			}
			w.WriteEndObject();
		}

		static void WriteValue(Utf8JsonWriter w, Type t, object v, int depth)
		{
			if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
			else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
			else if (t == typeof(float)) w.WriteNumberValue((float)v);
			else if (t == typeof(double)) w.WriteNumberValue((double)v);
			else if (t == typeof(char)) w.WriteNumberValue((char)v);
			else if (t.IsEnum || t.IsPrimitive)
			{
				if ((t.IsEnum ? Enum.GetUnderlyingType(t) : t) == typeof(ulong)) w.WriteNumberValue(Convert.ToUInt64(v));
				else w.WriteNumberValue(Convert.ToInt64(v));
			}
			else if (Element(t) is Type e)
			{
				w.WriteStartArray();
				if (v != null)
					foreach (var item in (IEnumerable)v) WriteValue(w, e, item, depth);
				w.WriteEndArray();
			}
			else WriteObject(w, v ?? Create(t), depth);
		}

		static void ReadObject(JsonElement json, object obj, int depth)
		{
			foreach (var f in Fields(obj.GetType()))
				if (json.TryGetProperty(f.Name, out var p) && (depth < MaxDepth || Simple(f.FieldType)))
					f.SetValue(obj, ReadValue(p, f.FieldType, f.GetValue(obj), depth + 1));
		}

		static object ReadValue(JsonElement j, Type t, object old, int depth)
		{
			switch (j.ValueKind)
			{
				case JsonValueKind.String when t == typeof(string): return j.GetString();
				case JsonValueKind.True when t == typeof(bool): return true;
				case JsonValueKind.False when t == typeof(bool): return false;
				case JsonValueKind.Number when t.IsEnum: return Enum.ToObject(t, j.TryGetInt64(out var l) ? l : (long)j.GetDouble());
				case JsonValueKind.Number when t == typeof(float): return (float)j.GetDouble();
				case JsonValueKind.Number when t == typeof(double): return j.GetDouble();
				case JsonValueKind.Number when t == typeof(char): return (char)j.GetUInt16();
				case JsonValueKind.Number when t.IsPrimitive && t != typeof(bool): return Convert.ChangeType(j.GetDecimal(), t);
				case JsonValueKind.Array when Element(t) is Type e:
					var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
					foreach (var item in j.EnumerateArray()) list.Add(ReadValue(item, e, null, depth) ?? (Simple(e) ? (e == typeof(string) ? "" : Activator.CreateInstance(e)) : Create(e)));
					if (!t.IsArray) return list;
					var arr = Array.CreateInstance(e, list.Count);
					list.CopyTo(arr, 0);
					return arr;
				case JsonValueKind.Object when Custom(t):
					object target = old ?? Create(t);
					ReadObject(j, target, depth);
					return target;
			}
			return old;
		}
	}

	// Kept in DataPath/playerprefs.json, re-read whenever Host.DataPath changed, written on every change.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;
		static string loadedFrom;

		static string FilePath => Path.Combine(Host.DataPath, "playerprefs.json");

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs != null && loadedFrom == Host.DataPath) return prefs;
				loadedFrom = Host.DataPath;
				prefs = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					using (var doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
						foreach (var p in doc.RootElement.EnumerateObject())
							prefs[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : (object)p.Value.GetInt32();
				return prefs;
			}
		}

		static void Write()
		{
			Directory.CreateDirectory(Host.DataPath);
			var ms = new MemoryStream();
			using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			{
				w.WriteStartObject();
				foreach (var kv in prefs)
					if (kv.Value is string s) w.WriteString(kv.Key, s); else w.WriteNumber(kv.Key, (int)kv.Value);
				w.WriteEndObject();
			}
			File.WriteAllBytes(FilePath, ms.ToArray());
		}

		public static string GetString(string key, string defaultValue) => Prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void SetString(string key, string value) { Prefs[key] = value ?? ""; Write(); }
		public static void SetInt(string key, int value) { Prefs[key] = value; Write(); }
	}
}
