// Stands in for UnityEngine.UI: graphics that keep their values, buttons and toggles (with toggle groups)
// that the event system clicks, sliders and scroll views, written from the game's callers.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		// A UI object's transform is a RectTransform, as Unity's RequireComponent makes it.
		public RectTransform rectTransform => transform as RectTransform ?? (RectTransform)gameObject.AddComponent(typeof(RectTransform));
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		[SerializeField] float m_FillAmount = 1f;
		public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
	}

	public class Text : MaskableGraphic { }

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;

		public virtual void Select()
		{
			if (EventSystem.current != null)
				EventSystem.current.currentSelectedGameObject = gameObject;
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && interactable)
				onClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool> { }

		// The enabled toggles; a group's members are those whose group is that group.
		internal static readonly List<Toggle> enabledToggles = new List<Toggle>();

		public ToggleEvent onValueChanged = new ToggleEvent();
		public ToggleGroup group;
		[SerializeField] bool m_IsOn;

		// As in Unity: the change is reported, a toggle switched on in an active group switches the others
		// off, and the last one on stays on unless the group allows switching off.
		public bool isOn
		{
			get => m_IsOn;
			set
			{
				if (m_IsOn == value)
					return;
				m_IsOn = value;
				if (group != null && group.isActiveAndEnabled && IsActive() && (m_IsOn || (!group.AnyTogglesOn() && !group.allowSwitchOff)))
				{
					m_IsOn = true;
					foreach (var other in group.Toggles())
						if (other != this)
							other.isOn = false;
				}
				onValueChanged.Invoke(m_IsOn);
			}
		}

		void OnEnable() => enabledToggles.Add(this);
		void OnDisable() => enabledToggles.Remove(this);

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && interactable)
				isOn = !isOn;
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		public bool allowSwitchOff;

		internal List<Toggle> Toggles()
		{
			Toggle.enabledToggles.RemoveAll(t => t == null);
			return Toggle.enabledToggles.FindAll(t => t.group == this);
		}

		internal bool AnyTogglesOn() => Toggles().Exists(t => t.isOn);
	}

	// Its value stays in 0..1. A press selects it; while selected, the arrow keys step it a tenth of the range
	// (the input module's move events).
	public class Slider : Selectable, IPointerDownHandler
	{
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		[SerializeField] float m_Value;

		public float value
		{
			get => m_Value;
			set
			{
				value = Mathf.Clamp01(value);
				if (m_Value == value)
					return;
				m_Value = value;
				onValueChanged.Invoke(value);
			}
		}

		public virtual void OnPointerDown(PointerEventData eventData) => Select();
	}

	// The drag and scroll handlers move nothing here; they are virtual as in Unity.
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
	{
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnDrag(PointerEventData eventData) { }
		public virtual void OnEndDrag(PointerEventData eventData) { }
		public virtual void OnScroll(PointerEventData data) { }
	}
}
