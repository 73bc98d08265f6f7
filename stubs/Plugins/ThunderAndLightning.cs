// Stand-in for Thunder and Lightning (Digital Ruby): LightningBoltScript, a plain component; no bolt is drawn.
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
	public class LightningBoltScript : MonoBehaviour
	{
	}
}
