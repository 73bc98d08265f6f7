/*
 * Places this object at start eight units in front of the main camera, at a bottom screen corner.
 */
using UnityEngine;

[System.Serializable]
public class bord : MonoBehaviour {


	public int type;
	private Camera cam;
	// Use this for initialization
	public  void Start () {
		cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
		// 1 means left, 2 right; other types stay put.
		if(type == 1){
			transform.position = cam.ScreenToWorldPoint(new Vector3(0,0,8));
		}else if(type == 2){
			transform.position = cam.ScreenToWorldPoint(new Vector3(Screen.width,0,8));
		}
	}

	public void Main () {
	}
}
