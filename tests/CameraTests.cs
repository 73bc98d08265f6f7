using System.IO;
using UnityEngine;
using Xunit;

// The main camera of an offline adventure (KTCamera, MouseOrbitImproved), through the scene the host
// builds and the host's commands.
public class CameraTests : EngineTest
{

	Transform Camera { get { return UnityEngine.Camera.main.transform; } }

	// Starts an offline adventure and lets the camera fly in behind the player.
	void StartOffline()
	{
		KTPlayerPrefs.SetInt("OfflineGameStart", 5);
		Application.persistentDataPath = dataPath;
		StartHost();
		host.Run("wait 1");
		host.Run("press MainPageUI.OnOfflineGamePressed");
		host.Run("press MainPageUI.OnStartOfflineGamePressed");
		host.Run("wait 10");
	}

	[Fact]
	public void TheCameraSwitchesToTheTopViewAndBackAndResets()
	{
		StartOffline();
		Assert.Equal(new Vector3(0, 3, -7), Camera.localPosition);

		// A second switch while the camera turns is ignored.
		host.Run("press KTCamera.SwitchCamera");
		host.Run("wait 0.3");
		host.Run("press KTCamera.SwitchCamera");
		host.Run("wait 3");
		Assert.Equal(new Vector3(0, 12, -4), Camera.localPosition);
		Assert.Equal(60f, Camera.localEulerAngles.x, 0.01f);

		host.Run("press KTCamera.SwitchCamera");
		host.Run("wait 3");
		Assert.Equal(new Vector3(0, 3, -7), Camera.localPosition);

		// A reset puts it behind the player at once.
		host.Run("press KTCamera.SwitchCamera");
		host.Run("wait 0.5");
		host.Run("press KTCamera.ResetCamera");
		Assert.Equal(new Vector3(0, 3, -7), Camera.localPosition);
		Assert.Equal(12f, Camera.localEulerAngles.x, 0.01f);
	}

	[Fact]
	public void ADragOrbitsTheCameraWhileThePlayerIsNotSteeringAndItEasesBackAfter()
	{
		StartOffline();
		Transform target = GameController.SharedController().player.transform.Find("AttackCheckCollider");
		float distance = Vector3.Distance(Camera.position, target.position);

		// Speed 2: one frame's move of 10 turns it 20 degrees about the target; "Mouse Y" turns nothing.
		host.Run("mouse down");
		host.Run("mouse move 10 5");
		Assert.Equal(20f, Camera.localEulerAngles.y, 0.01f);
		Assert.Equal(12f, Camera.localEulerAngles.x, 0.01f);
		Assert.Equal(distance, Vector3.Distance(Camera.position, target.position), 0.01f);

		// Steering with the stick, the drag does nothing.
		host.Run("joystick 0 0.3");
		host.Run("mouse move 10 0");
		Assert.Equal(20f, Camera.localEulerAngles.y, 0.01f);
		host.Run("joystick release");

		host.Run("mouse up");
		host.Run("wait 3");
		Assert.True(Vector3.Distance(new Vector3(0, 3, -7), Camera.localPosition) < 0.05f);
	}

	[Fact]
	public void MouseOrbitImprovedOrbitsTheCameraCenterAndClampsItsPitch()
	{
		StartOffline();
		MouseOrbitImproved orbit = Camera.GetComponent<MouseOrbitImproved>();
		Transform center = GameController.SharedController().player.transform.Find("AttackCheckCollider/CameraCenter");
		Assert.Equal(center, orbit.target);
		float distance = Vector3.Distance(Camera.position, center.position);

		// The turn grows with distance: 120 * distance * 0.02 degrees for 1 of input.
		float yaw = Camera.eulerAngles.y;
		orbit.Orbit(1f, 0f);
		Assert.Equal(2.4f * distance, (Camera.eulerAngles.y - yaw + 360f) % 360f, 0.01f);
		Assert.Equal(distance, Vector3.Distance(Camera.position, center.position), 0.01f);

		// Pitch stops at yMinLimit (-20).
		orbit.Orbit(0f, 100f);
		Assert.Equal(340f, Camera.eulerAngles.x, 0.01f);

		// The angle wraps once only before the clamp.
		Assert.Equal(40f, MouseOrbitImproved.ClampAngle(400f, -20f, 80f));
		Assert.Equal(-10f, MouseOrbitImproved.ClampAngle(-370f, -20f, 80f));
		Assert.Equal(80f, MouseOrbitImproved.ClampAngle(800f, -20f, 80f));
	}
}
