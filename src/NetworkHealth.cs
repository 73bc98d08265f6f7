using UnityEngine;

// The health bar over another player's character in an online match.
public class NetworkHealth : MonoBehaviour
{
	public EnergyBar energyBar;

	// The bar starts full at the player's strength.
	public void Init(int health)
	{
		energyBar.SetValueMax(health);
		energyBar.SetValueCurrent(health);
		SetDefaultColor();
	}

	public void SetCurrentValue(int value)
	{
		energyBar.SetValueCurrent(value);
	}

	// Green, the colour the enemies' bars start with.
	public void SetDefaultColor()
	{
		energyBar.GetComponent<EnergyBarToolkit.FilledRendererUGUI>().spriteBarColor = Color.green;
	}
}
