/*
 * Drives an offline adventure through the host's text commands and checks food, drink and lava by
 * reading scene objects and UI meters directly. Every test first calls StartOffline, which saves
 * five earlier starts, presses through the main menu and waits ten seconds for the camera. With
 * alone set, the scene's enemies are removed and disabled so nothing bites the player or turns
 * them. PutPlayer then teleports the player, faces them along +z and waits, so buttons and meters
 * are read only after the scene has reacted to the move.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Eating, drinking, carrying food and lava, through the scene the host builds and the host's commands.
public class FoodTests : EngineTest
{

	/// <summary>
	/// Looked up again on each access, so these follow whatever controller the current scene holds.
	/// </summary>
	GameController Game { get { return GameController.SharedController(); } }
	KTPlayer Player { get { return Game.player; } }
	GameUI UI { get { return Game.uiController.uIHandler.gameUI; } }

	// An offline adventure with the camera flown in; alone: with no enemy to bite or turn the player.
	void StartOffline(bool alone = false)
	{
		// Saved before StartHost; in the player tests a count of 0 brings up the first-start
		// message and 5 does not.
		KTPlayerPrefs.SetInt("OfflineGameStart", 5);
		StartHost();
		host.Run("wait 1");
		host.Run("press MainPageUI.OnOfflineGamePressed");
		host.Run("press MainPageUI.OnStartOfflineGamePressed");
		// Done before the ten-second wait, so no enemy acts while the camera flies in.
		if (alone)
			foreach (Enemy e in Object.FindObjectsOfType<Enemy>())
			{
				e.Remove(false);
				// Stops any method the enemy has scheduled with Invoke, which Remove alone may
				// leave pending.
				e.CancelInvoke();
				e.gameObject.SetActive(false);
			}
		host.Run("wait 10");
	}

	void PutPlayer(Vector3 at)
	{
		Player.transform.position = at;
		// Facing along +z makes a negative z offset from a target place that target straight
		// ahead.
		Player.transform.eulerAngles = Vector3.zero;
		host.Run("wait 0.2");
	}

	/// <summary>
	/// activeInHierarchy, so a button also counts as hidden when any of its parents is inactive.
	/// </summary>
	bool Shown(string handler) { return Build.Controls[handler].control.gameObject.activeInHierarchy; }

	[Fact]
	public void AKilledEnemysBodyIsCarriedAndDroppedThenEatenInFullItGoesAndFillsHunger()
	{
		StartOffline();
		// Attacks once a second, up to ten times, and stops as soon as a kill leaves a body to
		// eat.
		for (int i = 0; i < 10 && Player.eatingEnemy == null; i++)
		{
			host.Run("press GameUI.OnAttackPressed");
			host.Run("wait 1");
		}
		Enemy body = Player.eatingEnemy;
		Assert.NotNull(body);
		Assert.Equal("EatEnemy", body.tag);
		Assert.True(Shown("GameUI.OnEatPressed") && Shown("GameUI.OnPickUpPressed"));
		// Hunger must start below 0.8 so the full meal later shows a clear rise.
		Assert.True(UI.hungerSlider.CurrentValue < 0.8f);

		// Carried, the body rides at the pickup point; dropped, it lies on the ground at the drop point.
		host.Run("press GameUI.OnPickUpPressed");
		Vector3 carried = body.transform.position;
		// The small stick value still moves the player, and the carried body must have moved more
		// than 1 with them.
		host.Run("joystick 1 0.01");
		host.Run("wait 0.5");
		host.Run("joystick release");
		Assert.True(Vector3.Distance(carried, body.transform.position) > 1f);
		Assert.Equal(Player.foodPickupLocation, body.transform.parent);
		Assert.True(Vector3.Distance(Player.foodPickupLocation.position, body.transform.position) < 0.001f);
		Vector3 drop = Player.foodDropLocation.position;
		host.Run("press GameUI.OnDropDownPressed");
		Assert.Null(body.transform.parent);
		// The drop point's x and z, with the height fixed at 0.1.
		Assert.True(Vector3.Distance(new Vector3(drop.x, 0.1f, drop.z), body.transform.position) < 0.001f);
		host.Run("wait 0.2");
		// Dropping leaves the body set as the food to eat.
		Assert.Equal(body, Player.eatingEnemy);

		host.Run("press GameUI.OnEatPressed");
		// The mushroom test shows one second fills about half the bar, so a full eat takes about
		// two seconds and 2.5 covers it.
		host.Run("wait 2.5");
		Assert.False(body.gameObject.activeSelf);
		Assert.InRange(UI.hungerSlider.CurrentValue, 0.99f, 1f);
		Assert.Equal(0f, UI.eatProgressBar.fillAmount);
	}

	[Fact]
	public void ReleasingEatEarlyEatsNothingAndAFullHoldEatsTheMushroom()
	{
		StartOffline(true);
		GameObject mushroom = GameObject.Find("Mushroom1");
		// With the player facing +z, this puts the mushroom 2.5 ahead.
		PutPlayer(mushroom.transform.position - new Vector3(0, 0, 2.5f));
		Assert.True(Shown("GameUI.OnEatPressed") && Shown("GameUI.OnPickUpPressed"));

		float hunger = UI.hungerSlider.CurrentValue;
		host.Run("press GameUI.OnEatPressed");
		host.Run("wait 1");
		Assert.InRange(UI.eatProgressBar.fillAmount, 0.45f, 0.55f);
		host.Run("press GameUI.OnEatReleased");
		Assert.Equal(0f, UI.eatProgressBar.fillAmount);
		host.Run("wait 2");
		Assert.True(mushroom.activeSelf);
		// At most equal, since hunger may fall while the test waits.
		Assert.True(UI.hungerSlider.CurrentValue <= hunger);

		host.Run("press GameUI.OnEatPressed");
		host.Run("wait 2.5");
		Assert.False(mushroom.activeSelf);
		Assert.InRange(UI.hungerSlider.CurrentValue, 0.99f, 1f);
		// An eaten mushroom is out of reach, so both buttons hide.
		Assert.False(Shown("GameUI.OnEatPressed") || Shown("GameUI.OnPickUpPressed"));
	}

	[Fact]
	public void DrinkingAtTheLakeRaisesThirstUntilReleased()
	{
		StartOffline(true);
		Assert.False(Shown("GameUI.OnDrinkButtonPressed"));
		PutPlayer(new Vector3(55, 0.1f, 0));
		Assert.True(Shown("GameUI.OnDrinkButtonPressed"));
		// Thirst starts at 0.8; one second of drinking reaches about 0.9, roughly 0.1 a second.
		Assert.Equal(0.8f, UI.thirstSlider.CurrentValue, 3);

		host.Run("press GameUI.OnDrinkButtonPressed");
		host.Run("wait 1");
		Assert.Equal(0.9f, UI.thirstSlider.CurrentValue, 1);
		host.Run("press GameUI.OnDrinkButtonReleased");
		float thirst = UI.thirstSlider.CurrentValue;
		host.Run("wait 1");
		// Exactly equal: nothing changes thirst once the drink is released.
		Assert.Equal(thirst, UI.thirstSlider.CurrentValue);

		// Leaving the water ends a drink and hides the button.
		host.Run("press GameUI.OnDrinkButtonPressed");
		// The button is still held when the player leaves the water.
		PutPlayer(new Vector3(20, 0, 0));
		Assert.False(Shown("GameUI.OnDrinkButtonPressed"));
		thirst = UI.thirstSlider.CurrentValue;
		host.Run("wait 1");
		Assert.Equal(thirst, UI.thirstSlider.CurrentValue);
	}

	[Fact]
	public void CarriedFoodRidesAtThePickupPointAndLandsOnTheGroundAtTheDropPoint()
	{
		StartOffline(true);
		GameObject mushroom = GameObject.Find("Mushroom1");
		PutPlayer(mushroom.transform.position - new Vector3(0, 0, 2.5f));
		host.Run("press GameUI.OnPickUpPressed");
		Assert.True(Shown("GameUI.OnDropDownPressed"));
		Assert.False(Shown("GameUI.OnEatPressed"));

		host.Run("joystick 0.5 0.3");
		host.Run("wait 2");
		host.Run("joystick release");
		host.Run("wait 0.2");
		Assert.True(Vector3.Distance(Player.foodPickupLocation.position, mushroom.transform.position) < 0.001f);

		Vector3 drop = Player.foodDropLocation.position;
		host.Run("press GameUI.OnDropDownPressed");
		host.Run("wait 2");
		Assert.Null(mushroom.transform.parent);
		Assert.Equal(drop.x, mushroom.transform.position.x, 3);
		Assert.Equal(drop.z, mushroom.transform.position.z, 3);
		// Equal after rounding to two decimals: the dropped mushroom rests on the ground.
		Assert.Equal(0f, mushroom.transform.position.y, 2);
		// In reach again: it can be eaten or picked up.
		Assert.True(Shown("GameUI.OnEatPressed") && Shown("GameUI.OnPickUpPressed"));
	}

	[Fact]
	public void LavaBurnsTheFeetEveryTwoSecondsUntilThePlayerLeaves()
	{
		StartOffline(true);
		AudioSource burn = GameObject.Find("Lava").GetComponent<AudioSource>();
		GameObject smoke = Player.GetComponentInChildren<EffectsHandler>().smokeEffect;
		float health = UI.healthSlider.CurrentValue;
		// Truncated to whole health; with damageValue 20 each tick is 5.
		int tick = (int)(Player.damageValue * 0.25f);
		Assert.True(tick > 0);

		PutPlayer(new Vector3(-42, 0.05f, 0));
		Assert.True(burn.isPlaying);
		Assert.True(smoke.activeSelf);
		host.Run("wait 1.7");
		// Both waits put the first burn between 1.9 and 2.1 s after the move, counting the 0.2 s
		// inside PutPlayer.
		Assert.Equal(health, UI.healthSlider.CurrentValue);
		host.Run("wait 0.2");
		Assert.Equal(health - tick, UI.healthSlider.CurrentValue);
		host.Run("wait 2");
		Assert.Equal(health - 2 * tick, UI.healthSlider.CurrentValue);

		PutPlayer(new Vector3(-20, 0, 0));
		Assert.False(burn.isPlaying);
		Assert.False(smoke.activeSelf);
		// Five seconds off the lava would hold two more ticks if burning went on.
		host.Run("wait 5");
		Assert.Equal(health - 2 * tick, UI.healthSlider.CurrentValue);
	}
}
