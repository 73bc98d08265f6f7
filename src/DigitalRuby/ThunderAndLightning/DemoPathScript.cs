/*
 * Sets the Crate's Rigidbody spinning at a fixed angular velocity when the scene starts.
 */
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
    public class DemoPathScript : MonoBehaviour
    {
        public GameObject Crate;

		// Use this for initialization
		void Start ()
        {
            Crate.GetComponent<Rigidbody>().angularVelocity = new Vector3(0.2f, 0.3f, 0.4f);
        }
    }
}
