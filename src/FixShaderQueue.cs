using UnityEngine;

public class FixShaderQueue : MonoBehaviour {
	
	public int AddQueue = 1;
	
	// Use this for initialization
	void Start () {
		if(this.GetComponent<Renderer>() != null)
		{
			// sharedMaterial is edited, so the shift applies to every renderer using this
			// material.
			this.GetComponent<Renderer>().sharedMaterial.renderQueue += AddQueue;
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
