// Stand-in for Thunder and Lightning (Digital Ruby): LightningBoltScript, a plain component that holds
// where its bolt runs from and to; no bolt is drawn.
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
	public class LightningBoltScript : MonoBehaviour
	{
		public GameObject StartObject;
		public GameObject EndObject;
	}
}
