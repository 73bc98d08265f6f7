/*
 * Component whose only method, Main, has an empty body.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;

[System.Serializable]
public class J_EasyButtonTemplate : MonoBehaviour {

	public void Main(){
	
	}
}
