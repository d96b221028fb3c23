// Stands in for UnityEngine.EventSystems: the event system, its pointer input module (the mouse's left
// button), pointer event data and the handler interfaces. The UI object under the pointer is set by the
// host (Host.PointerOver).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() => isActiveAndEnabled;
	}

	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> systems = new List<EventSystem>();

		// The first enabled event system, as in Unity.
		public static EventSystem current
		{
			get
			{
				systems.RemoveAll(s => s == null);
				return systems.Count > 0 ? systems[0] : null;
			}
		}

		public bool sendNavigationEvents = true;
		public GameObject currentSelectedGameObject { get; internal set; }

		public bool IsPointerOverGameObject() => Host.PointerOver != null;

		void OnEnable() => systems.Add(this);
		void OnDisable() => systems.Remove(this);

		// Each frame the current event system lets its enabled input module deliver the input.
		void Update()
		{
			var module = GetComponent<BaseInputModule>();
			if (current == this && module != null && module.isActiveAndEnabled)
				module.Process();
		}
	}

	public abstract class BaseInputModule : UIBehaviour
	{
		public abstract void Process();
	}

	public abstract class PointerInputModule : BaseInputModule { }

	// The left mouse button on the UI: enter and exit, down, click when released over the pressed
	// object, and begin drag, drag and end drag to the pressed object when the pointer moves while held;
	// the left and right arrow keys move the selected slider while navigation events are sent.
	public class StandaloneInputModule : PointerInputModule
	{
		GameObject entered, pressed;
		bool dragging;
		Vector2 last;

		public override void Process()
		{
			var over = Host.PointerOver;
			var data = new PointerEventData(EventSystem.current) { position = Input.mousePosition };
			if (over != entered)
			{
				Execute<IPointerExitHandler>(entered, h => h.OnPointerExit(data));
				entered = over;
				Execute<IPointerEnterHandler>(over, h => h.OnPointerEnter(data));
			}
			if (Input.GetMouseButtonDown(0))
			{
				(pressed, dragging, last) = (over, false, data.position);
				Execute<IPointerDownHandler>(over, h => h.OnPointerDown(data));
			}
			else if (pressed != null && Input.GetMouseButton(0) && data.position != last)
			{
				if (!dragging)
					Execute<IBeginDragHandler>(pressed, h => h.OnBeginDrag(data));
				(dragging, last) = (true, data.position);
				Execute<IDragHandler>(pressed, h => h.OnDrag(data));
			}
			if (Input.GetMouseButtonUp(0) && pressed != null)
			{
				if (Target<IPointerClickHandler>(over) == Target<IPointerClickHandler>(pressed))
					Execute<IPointerClickHandler>(over, h => h.OnPointerClick(data));
				if (dragging)
					Execute<IEndDragHandler>(pressed, h => h.OnEndDrag(data));
				pressed = null;
			}
			var selected = EventSystem.current.currentSelectedGameObject;
			if (EventSystem.current.sendNavigationEvents && selected != null && selected.GetComponent<UI.Slider>() is UI.Slider slider && slider.IsActive() && slider.interactable)
				slider.value += Input.GetKeyDown(KeyCode.RightArrow) ? 0.1f : Input.GetKeyDown(KeyCode.LeftArrow) ? -0.1f : 0f;
		}

		// As ExecuteEvents.ExecuteHierarchy: the first object from the target up whose enabled scripts handle it.
		static GameObject Target<T>(GameObject go)
		{
			for (var t = go != null ? go.transform : null; t != null; t = t.parent)
				if (Handlers<T>(t.gameObject).Any())
					return t.gameObject;
			return null;
		}

		static IEnumerable<T> Handlers<T>(GameObject go) => go.GetComponents<T>().Where(h => h is Behaviour b && b.isActiveAndEnabled);

		static void Execute<T>(GameObject go, Action<T> call)
		{
			var target = Target<T>(go);
			if (target != null)
				foreach (var handler in Handlers<T>(target).ToList())
					call(handler);
		}
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position { get; set; }
		// Read-only in Unity (the camera of the press raycast); set by the host here.
		public Camera pressEventCamera { get; set; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IScrollHandler : IEventSystemHandler { }
}
