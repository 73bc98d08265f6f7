using System;
using UnityEngine;
using UnityEngine.EventSystems;

// The on-screen stick. A drag is the offset from the stick's centre; divided by radius and kept
// within the unit circle it is the stick's value, reported again every frame while the stick is
// held (GameUI drains stamina per report, 0.1 a second). The end of a drag returns it to zero.
public class UIJoystick : MonoBehaviour
{
	public event Action<Vector2> OnJoystickStart;
	public event Action<Vector2> OnJoystickMove;
	public event Action<Vector2> OnJoystickEnd;

	public float radius = 100f;

	bool isDragging;
	Vector2 value;

	void Update()
	{
		if (isDragging && OnJoystickMove != null)
		{
			OnJoystickMove(value);
		}
	}

	// The first drag after a release starts the stick; the next ones move it.
	public void OnDrag(Vector2 offset)
	{
		value = new Vector2(offset.x / radius, offset.y / radius);
		float length = (float)Math.Sqrt(value.x * value.x + value.y * value.y);
		if (length > 1f)
		{
			value = new Vector2(value.x / length, value.y / length);
		}

		Action<Vector2> handler = isDragging ? OnJoystickMove : OnJoystickStart;
		isDragging = true;
		if (handler != null)
		{
			handler(value);
		}
	}

	// Called with null to stop the stick from code.
	public void OnEndDrag(PointerEventData eventData)
	{
		isDragging = false;
		if (OnJoystickEnd != null)
		{
			OnJoystickEnd(Vector2.zero);
		}
	}
}
