/*
 * Shows and hides an exit confirmation popup, pausing the game while it is open in offline mode.
 * Confirming unpauses, leaves the Photon room when offline, and reloads the active scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class GameQuit : MonoBehaviour {

	public GameObject exitPopup;

	// Use this for initialization
	void Start () {
		
	}

	private void HidePopup()
	{
		exitPopup.SetActive (false);
		// Unpauses whatever the mode, even though ShowPopup only paused offline.
		GameController.SharedController ().PauseGame (false);
	}
	public void ShowPopup()
	{
		AdvertisingSystem.ADShowNative ();
		exitPopup.SetActive (true);
		if (Controller.gameModeType == Constants.GameModeType.kOffline) {
			GameController.SharedController ().PauseGame (true);
		}
	}

	public void NoPressed()
	{
		HidePopup ();
	}

	public void YesPressed()
	{
		AdvertisingSystem.ShowCpVideoAd ();
		GameController.SharedController().PauseGame(false);
		if (Controller.gameModeType == Constants.GameModeType.kOffline) {
			PhotonMatchMaker.SharedInstance ().LeaveRoom ();
		}
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}
}
