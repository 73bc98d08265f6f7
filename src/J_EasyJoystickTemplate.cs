/*
 * Component whose only method, Main, has an empty body.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;

[System.Serializable]
public class J_EasyJoystickTemplate : MonoBehaviour {

	public void Main () {
	
	}
}
