using System.IO;
using UnityEngine;
using Xunit;

// The offline adventure's player, through the scene the host builds and the host's commands.
public class PlayerTests : EngineTest
{

	KTPlayer Player { get { return GameController.SharedController().player; } }

	// Starts an offline adventure after earlier offline starts, and lets the camera fly in.
	void StartOffline(int earlierStarts)
	{
		KTPlayerPrefs.SetInt("OfflineGameStart", earlierStarts);
		Application.persistentDataPath = dataPath;
		StartHost();
		host.Run("wait 1");
		host.Run("press MainPageUI.OnOfflineGamePressed");
		host.Run("press MainPageUI.OnStartOfflineGamePressed");
	}

	[Theory]
	[InlineData(0, true)]
	[InlineData(5, false)]
	public void ThePlayerStartsOnASpawnPointAndTheCameraFliesInBehindIt(int earlierStarts, bool message)
	{
		StartOffline(earlierStarts);
		Vector3 start = Player.transform.position;
		Assert.Contains(GameController.SharedController().spawnPoints, p => p.transform.position == start);
		Assert.Equal(earlierStarts + 1, KTPlayerPrefs.GetInt("OfflineGameStart"));
		Assert.Equal(message, output.ToString().Contains("在离线地图中建立你的魔法和技能"));

		Transform camera = Camera.main.transform;
		Assert.Equal(Player.transform, camera.parent);
		Assert.True(camera.localPosition.z < -30f);
		host.Run("wait 10");
		Assert.Equal(new Vector3(0, 3, -7), camera.localPosition);
		Assert.True(Player.IsCameraRotationComplete);
		Assert.True(GameController.SharedController().miniMap.activeInHierarchy);
	}

	[Theory]
	[InlineData(0.3f, Constants.PlayerState.kPlayerWalking, 3.6f)]
	[InlineData(0.6f, Constants.PlayerState.kPlayerRunning, 7.2f)]
	public void TheStickWalksOrRunsBySpeed(float stick, Constants.PlayerState state, float speed)
	{
		StartOffline(5);
		host.Run("wait 10");
		Vector3 start = Player.transform.position;
		host.Run("joystick 0 " + stick.ToString(System.Globalization.CultureInfo.InvariantCulture));
		host.Run("wait 1");
		Assert.Equal(state, Player.State);
		// The speed set, less the step of friction (0.6 x 9.81 x 0.02) the ground takes before it is read.
		Assert.InRange(Player.GetComponent<Rigidbody>().velocity.z, speed - 0.13f, speed - 0.11f);
		Assert.True(Player.transform.position.z > start.z + speed * 0.9f);

		host.Run("joystick release");
		host.Run("wait 0.1");
		Assert.Equal(Constants.PlayerState.kPlayerIdle, Player.State);
	}

	[Fact]
	public void AJumpLeavesOnlyFromTheGroundAndEndsWithItsAnimation()
	{
		StartOffline(5);
		host.Run("wait 10");
		Rigidbody body = Player.GetComponent<Rigidbody>();
		host.Run("press GameUI.OnJumpPressed");
		Assert.Equal(Constants.PlayerState.kPlayerJumping, Player.State);
		Assert.True(body.velocity.y > 0f);

		// In the air: a second jump adds nothing.
		host.Run("wait 0.2");
		float rising = body.velocity.y;
		host.Run("press GameUI.OnJumpPressed");
		Assert.True(body.velocity.y <= rising);

		// The jump animation's end (1 s) returns the player to idle.
		host.Run("wait 1");
		Assert.Equal(Constants.PlayerState.kPlayerIdle, Player.State);
	}

	[Fact]
	public void AnIdlePlayerStopsOnTheGround()
	{
		StartOffline(5);
		host.Run("wait 10");
		host.Run("joystick 0 1");
		host.Run("wait 1");
		host.Run("press GameUI.OnJumpPressed");
		host.Run("joystick release");
		host.Run("wait 3");
		Vector3 stop = Player.transform.position;
		host.Run("wait 1");
		Assert.Equal(Constants.PlayerState.kPlayerIdle, Player.State);
		Assert.Equal(stop, Player.transform.position);
	}
}
