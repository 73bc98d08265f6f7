// Stand-in for Photon PUN's utility script InputToEvent: a click (the left mouse button pressed, then let
// go) casts a ray from the main camera through the screen's centre (the host has no pointer position),
// keeps the point it hit and sends the object hit OnClick.
using UnityEngine;

public class InputToEvent : MonoBehaviour
{
	public static Vector3 inputHitPos;

	bool held;

	void Update()
	{
		bool down = Input.GetMouseButton(0);
		RaycastHit hit;
		if (held && !down && Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit))
		{
			inputHitPos = hit.point;
			hit.transform.gameObject.SendMessage("OnClick");
		}
		held = down;
	}
}
