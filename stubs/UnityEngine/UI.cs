// Stand-in for the Unity engine: UnityEngine.UI (Text, Image, Button, Toggle, ToggleGroup,
// InputField). Plain: nothing is drawn; controls hold their values and raise their
// events when the host taps them or the scripts set them.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = "";
	}

	public class Image : MonoBehaviour
	{
		public Sprite sprite;
	}

	public class Button : MonoBehaviour
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		// Listeners are added at run time, so a copy of the button starts with none.
		ButtonClickedEvent clicked;

		public ButtonClickedEvent onClick
		{
			get { return clicked ?? (clicked = new ButtonClickedEvent()); }
		}
	}

	public class Toggle : MonoBehaviour
	{
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		public ToggleGroup group;
		[SerializeField] bool on;
		ToggleEvent changed;

		// Listeners are added at run time, so a copy of the toggle starts with none.
		public ToggleEvent onValueChanged
		{
			get { return changed ?? (changed = new ToggleEvent()); }
		}

		// Raises onValueChanged when the value changes. In a group, turning one on turns the
		// group's others off, and the one that is on stays on.
		public bool isOn
		{
			get { return on; }
			set
			{
				if (on == value)
					return;
				bool grouped = group != null && group.isActiveAndEnabled && isActiveAndEnabled;
				if (grouped && !value && !group.AnyOtherOn(this))
					return;
				on = value;
				if (grouped && value)
					group.TurnOthersOff(this);
				onValueChanged.Invoke(on);
			}
		}
	}

	public class ToggleGroup : MonoBehaviour
	{
		// The group's toggles: those in the scene that name this group and are active and enabled.
		List<Toggle> Members()
		{
			List<Toggle> list = new List<Toggle>();
			foreach (Toggle t in Object.FindObjectsOfType<Toggle>())
				if (ReferenceEquals(t.group, this) && t.isActiveAndEnabled)
					list.Add(t);
			return list;
		}

		internal bool AnyOtherOn(Toggle toggle)
		{
			foreach (Toggle t in Members())
				if (!ReferenceEquals(t, toggle) && t.isOn)
					return true;
			return false;
		}

		internal void TurnOthersOff(Toggle toggle)
		{
			foreach (Toggle t in Members())
				if (!ReferenceEquals(t, toggle) && t.isOn)
					t.isOn = false;
		}
	}

	public class InputField : MonoBehaviour
	{
		public string text = "";
	}
}
