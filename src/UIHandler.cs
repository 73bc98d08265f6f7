using UnityEngine;

// Holds the two UI roots that UIController forwards to: the menu and the game panels.
public class UIHandler : MonoBehaviour
{
	public MenuUI menuUI;
	public GameUI gameUI;
}
