// Stand-in for Unity Standard Assets: the Water component, plain (the game only looks it up).
using UnityEngine;

namespace UnityStandardAssets.Water
{
	public class Water : MonoBehaviour
	{
	}
}
