// Stand-in for the Unity engine (UnityEngine.UI): Selectable, Button, Toggle, ToggleGroup, Slider, ScrollRect, InputField; the host or a test invokes them as a click would.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		private Graphic m_TargetGraphic;
		// Unset, it is the Image on the control's own object, as Unity's editor wires it.
		public Graphic targetGraphic
		{
			get { return m_TargetGraphic ? m_TargetGraphic : (m_TargetGraphic = GetComponent<Image>()); }
			set { m_TargetGraphic = value; }
		}
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

		[SerializeField] private bool m_IsOn;
		private ToggleGroup m_Group;
		private bool m_GroupSet;

		// Unset, it is the ToggleGroup above the toggle, as a scene wires its toggles.
		public ToggleGroup group
		{
			get
			{
				if (!m_GroupSet) { m_Group = GetComponentInParent<ToggleGroup>(); m_GroupSet = m_Group != null; }
				return m_Group;
			}
			set
			{
				if (m_Group) m_Group.registered.Remove(this);
				m_Group = value;
				m_GroupSet = true;
				if (value) value.Register(this);
			}
		}

		public bool isOn
		{
			get { return m_IsOn; }
			// Setting false is always accepted here, whereas Unity turns the toggle back on when
			// its group disallows switching every toggle off.
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				if (value && group) group.TurnOthersOff(this);
				onValueChanged.Invoke(value);
			}
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		internal readonly List<Toggle> registered = new List<Toggle>();

		private IEnumerable<Toggle> Members()
		{
			return registered.Concat(GetComponentsInChildren<Toggle>(true)).Distinct().Where(t => t && t.group == this);
		}

		internal void Register(Toggle toggle)
		{
			if (!registered.Contains(toggle)) registered.Add(toggle);
			if (toggle.isOn) TurnOthersOff(toggle);
		}

		internal void TurnOthersOff(Toggle on)
		{
			foreach (var t in Members().ToArray())
				if (t != on && t.isOn) t.isOn = false;
		}

		public IEnumerable<Toggle> ActiveToggles() { return Members().Where(t => t.isOn); }
	}

	public class Slider : Selectable
	{
		[SerializeField] private float m_Value;
		/// <summary>
		/// Clamps to 0..1 and raises no event, whereas Unity clamps to the slider's own min and max
		/// and invokes onValueChanged.
		/// </summary>
		public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
	}

	public class InputField : Selectable
	{
		public string text { get; set; } = "";
	}

	public class ScrollRect : UIBehaviour
	{
		[SerializeField] private RectTransform m_Content;
		[SerializeField] private RectTransform m_Viewport;
		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
		public Vector2 normalizedPosition { get; set; }
		public float horizontalNormalizedPosition { get { return normalizedPosition.x; } set { normalizedPosition = new Vector2(value, normalizedPosition.y); } }
		public float verticalNormalizedPosition { get { return normalizedPosition.y; } set { normalizedPosition = new Vector2(normalizedPosition.x, value); } }
	}
}
