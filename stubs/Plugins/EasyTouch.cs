// Stand-in for EasyTouch (Hedgehog Team): the EasyTouch component and its GestureType.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
	public class EasyTouch : MonoBehaviour
	{
		// The game only stores a GestureType in Finger.gesture; it names no value.
		public enum GestureType
		{
		}
	}
}
