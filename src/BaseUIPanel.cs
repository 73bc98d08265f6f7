using UnityEngine;

// Base of the menu and game panels: the click every button press plays.
public class BaseUIPanel : MonoBehaviour
{
	public void PlayButtonClickSound()
	{
		GameController.SharedController().soundManager.PlayButtonClickSound();
	}
}
