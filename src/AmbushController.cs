using UnityEngine;

// Places a group of enemies near the player some time after an offline adventure starts.
public class AmbushController : MonoBehaviour
{
	public void ScheduleAmbush()
	{
		throw new System.NotImplementedException("Offline adventure: enemies: scheduling an ambush near the player");
	}
}
