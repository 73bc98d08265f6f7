using UnityEngine;

public class destroyMe : MonoBehaviour {
    private float timer = 0;
    public float deathtimer = 10;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Frame time adds up until it reaches deathtimer. With the default of 10, the object is
        // removed on the first frame at or after 10 seconds.
        timer += Time.deltaTime;
        if(timer >= deathtimer)
        {
            Destroy(this.gameObject);
        }
	}
}
