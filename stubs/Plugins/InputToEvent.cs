// Stand-in for Photon PUN's utility script InputToEvent: the last point the input hit.
using UnityEngine;

public class InputToEvent : MonoBehaviour
{
	public static Vector3 inputHitPos;
}
