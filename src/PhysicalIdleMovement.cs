using UnityEngine;

// Moves an idle enemy around until it is provoked.
public class PhysicalIdleMovement : MonoBehaviour
{
	public void InitMovement(int speed)
	{
		throw new System.NotImplementedException("Offline adventure: enemies: starting the idle movement");
	}

	public void StopMovement(bool canResume)
	{
		throw new System.NotImplementedException("Offline adventure: enemies: stopping the idle movement");
	}

	public void ResumeMovement()
	{
		throw new System.NotImplementedException("Offline adventure: enemies: resuming the idle movement");
	}
}
