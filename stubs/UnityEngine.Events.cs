// Stands in for UnityEngine.Events: UnityEvent with listeners added from code and the persistent ones a
// scene wires in the inspector (host side: AddPersistentListener); UnityEvent<T> with persistent ones.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		// The persistent calls are delegates that Instantiate points at the clone's objects, as a scene's calls are.
		[SerializeField] List<Delegate> persistentCalls = new List<Delegate>();

		public int GetPersistentEventCount() => persistentCalls.Count;

		internal void AddPersistent(Delegate call) => persistentCalls.Add(call);

		// Persistent calls first (a destroyed target is skipped), then the runtime ones, as listed when Invoke starts.
		internal List<Delegate> Calls(IEnumerable<Delegate> runtime)
		{
			var list = new List<Delegate>();
			foreach (var call in persistentCalls)
				if (!(call.Target is Object target) || target != null)
					list.Add(call);
			if (runtime != null)
				list.AddRange(runtime);
			return list;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		[NonSerialized] List<UnityAction> calls;

		public void AddListener(UnityAction call) => (calls ??= new List<UnityAction>()).Add(call);
		public void AddPersistentListener(UnityAction call) => AddPersistent(call);

		public void Invoke()
		{
			foreach (UnityAction call in Calls(calls))
				call();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddPersistentListener(UnityAction<T0> call) => AddPersistent(call);
		// A scene's call to a method without a parameter: the value is not passed.
		public void AddPersistentListener(UnityAction call) => AddPersistent(call);

		public void Invoke(T0 arg0)
		{
			foreach (var call in Calls(null))
				if (call is UnityAction<T0> withValue) withValue(arg0);
				else ((UnityAction)call)();
		}
	}
}
