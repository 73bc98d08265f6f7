using UnityEngine;

// The health bar over another player's character in an online match.
public class NetworkHealth : MonoBehaviour
{
	public EnergyBar energyBar;

	public void Init(int health)
	{
		throw new System.NotImplementedException("Online matches: the network health bar");
	}

	public void SetCurrentValue(int value)
	{
		throw new System.NotImplementedException("Online matches: setting the network health");
	}

	public void SetDefaultColor()
	{
		throw new System.NotImplementedException("Online matches: the network health bar colour");
	}
}
