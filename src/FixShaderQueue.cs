using UnityEngine;

public class FixShaderQueue : MonoBehaviour {
	
	public int AddQueue = 1;
	
	// Use this for initialization
	void Start () {
		if(this.GetComponent<Renderer>() != null)
		{
			// The renderer's own material is edited, so each renderer is shifted once.
			this.GetComponent<Renderer>().material.renderQueue += AddQueue;
		}else{
			Invoke("SetProjectorQueue",0.1f);
		}
	}
	
	void SetProjectorQueue()
	{
		this.GetComponent<Projector>().material.renderQueue += AddQueue;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
