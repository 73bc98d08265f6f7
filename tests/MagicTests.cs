using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The magic spells, through the scene the host builds and the host's commands. Each spell is cast at
// raptors the test stands around the player (speed 0, so they stay where they are put); the scene's own
// enemies are still far away then.
public class MagicTests : EngineTest
{

	KTPlayer Player { get { return GameController.SharedController().player; } }
	GameUI Game { get { return Object.FindObjectOfType<GameUI>(); } }

	// An offline adventure with this spell's count saved (as the game keeps it), the camera flown in.
	void StartWith(Constants.MagicType magic, int count)
	{
		Application.persistentDataPath = dataPath;
		KTPlayerPrefs.SetInt("OfflineGameStart", 5);
		MagicSpellButton.UpdateMagicSpellCount(magic, count);
		StartHost();
		host.Run("wait 1");
		host.Run("press MainPageUI.OnOfflineGamePressed");
		host.Run("press MainPageUI.OnStartOfflineGamePressed");
		host.Run("wait 10");
	}

	// A raptor standing this far ahead of the player, turned by this many degrees to its right.
	Enemy Raptor(float distance, float turn, bool bites = false)
	{
		Vector3 local = Quaternion.Euler(0, turn, 0) * new Vector3(0, 0, distance);
		var enemy = EnemyPrefabs.Build("Target", new Vector3(1.2f, 2f, 2.4f), 40, 60, 8, 0, bites, false).GetComponent<Enemy>();
		enemy.transform.position = Player.transform.TransformPoint(local);
		enemy.transform.LookAt(Player.transform);
		enemy.isColliderTriggerEnemy = true;
		enemy.canColliderTriggerEnemyBeAttacked = true;
		return enemy;
	}

	// The points the dead enemies gave.
	static int Rewards()
	{
		return Object.FindObjectsOfType<Enemy>().Where(e => e.State == Constants.EnemyState.kEnemyDead).Sum(e => e.rewardValue);
	}

	// Degrees to the right of straight ahead.
	static float Turn(Vector3 local)
	{
		return (float)System.Math.Round(System.Math.Atan2(local.x, local.z) * 180 / System.Math.PI);
	}

	[Fact]
	public void EachPressSpendsOneAndTheButtonHidesAtZero()
	{
		StartWith(Constants.MagicType.kFireball, 2);
		Assert.True(Game.fireballButton.gameObject.activeSelf);
		Assert.False(Game.lighteningButton.gameObject.activeSelf);
		Assert.False(Game.superButton.gameObject.activeSelf);

		host.Run("press GameUI.OnFireballPressed");
		Assert.Equal(1, MagicSpellButton.GetMagicSpellCount(Constants.MagicType.kFireball));
		Assert.True(Game.fireballButton.gameObject.activeSelf);
		host.Run("wait 1.5");
		host.Run("press GameUI.OnFireballPressed");
		Assert.Equal(0, MagicSpellButton.GetMagicSpellCount(Constants.MagicType.kFireball));
		Assert.False(Game.fireballButton.gameObject.activeSelf);

		host.Run("press GameUI.OnLighteningPressed");
		Assert.Contains("LighteningButton is not on screen", output.ToString());
		Assert.Equal(0, MagicSpellButton.GetMagicSpellCount(Constants.MagicType.kLightening));
	}

	[Fact]
	public void AfterASpellThePlayerMovesAgain()
	{
		StartWith(Constants.MagicType.kFireball, 1);
		host.Run("press GameUI.OnFireballPressed");
		host.Run("wait 2");
		host.Run("joystick 0 1");
		host.Run("wait 1");
		Assert.Equal(Constants.PlayerState.kPlayerRunning, Player.State);
	}

	[Fact]
	public void LightningStrikesAtTheThrowAndKillsTheEnemiesAround()
	{
		StartWith(Constants.MagicType.kLightening, 1);
		Enemy[] near = { Raptor(5, -40), Raptor(6, 60) };
		Enemy far = Raptor(25, 0);
		GameObject bolt = Player.GetComponentInChildren<EffectsHandler>(true).thunderEffect.gameObject;
		int points = Controller.GetCurrency();
		host.Run("press GameUI.OnLighteningPressed");
		host.Run("wait 0.5");
		Assert.False(bolt.activeSelf);

		// The throw comes at 0.8 s: the bolt strikes the player and 2 x 20 x stamina 8 / 4 = 80 damage
		// reaches every enemy within 15 (three times the reach).
		host.Run("wait 0.4");
		Assert.True(bolt.activeSelf);
		Assert.All(near, r => Assert.Equal(Constants.EnemyState.kEnemyDead, r.State));
		Assert.NotEqual(Constants.EnemyState.kEnemyDead, far.State);
		Assert.Equal(points + Rewards(), Controller.GetCurrency());
		host.Run("wait 1");
		Assert.False(bolt.activeSelf);
	}

	[Fact]
	public void AFireballLeavesTheHandFliesForwardAndBurnsWhatIsAroundWhereItLands()
	{
		StartWith(Constants.MagicType.kFireball, 1);
		Enemy[] hit = { Raptor(12, 0), Raptor(12, 10) };
		Enemy beyond = Raptor(12, 30);
		host.Run("wait 0.1");
		int health = hit[0].health;
		host.Run("press GameUI.OnFireballPressed");
		host.Run("wait 0.82");
		MagicBall ball = Object.FindObjectOfType<MagicBall>();
		Assert.Null(ball.transform.parent);
		Assert.InRange(Player.transform.InverseTransformPoint(ball.transform.position).z, 1.5f, 6f);

		host.Run("wait 0.5");
		Assert.Null(Object.FindObjectOfType<MagicBall>());
		// The player's 20 damage, once, to each enemy within 3 of where it landed.
		Assert.All(hit, r => Assert.Equal(health - Player.damageValue, r.health));
		Assert.Equal(health, beyond.health);
	}

	[Theory]
	[InlineData(Constants.MagicType.kPoison, "GameUI.OnPoisonPressed", 1)]
	[InlineData(Constants.MagicType.kSuper, "GameUI.OnSuperPressed", 3)]
	public void ShotsTravelFromTheFaceAndKillTheEnemiesTheyReach(Constants.MagicType magic, string press, int shots)
	{
		StartWith(magic, 1);
		// One raptor straight ahead, one 15 degrees to each side.
		Enemy[] raptors = { Raptor(15, 0), Raptor(15, -15), Raptor(15, 15) };
		int points = Controller.GetCurrency();
		host.Run("press " + press);
		host.Run("wait 0.82");
		ShootParticleEffect[] fired = Object.FindObjectsOfType<ShootParticleEffect>();
		float[] turns = fired.Select(s => Turn(Player.transform.InverseTransformDirection(s.effectChildTransform.forward))).OrderBy(a => a).ToArray();
		Assert.Equal(shots == 1 ? new[] { 0f } : new[] { -15f, 0f, 15f }, turns);

		// Poison deals 4 x 20 = 80, the super 6 x 20 = 120 a shot: each raptor a shot reaches dies.
		host.Run("wait 1");
		Assert.Equal(shots, raptors.Count(r => r.State == Constants.EnemyState.kEnemyDead));
		Assert.Equal(Constants.EnemyState.kEnemyDead, raptors[0].State);
		Assert.Equal(points + Rewards(), Controller.GetCurrency());
		host.Run("wait 1");
		Assert.Empty(Object.FindObjectsOfType<ShootParticleEffect>());
	}

	[Fact]
	public void InvincibilityKeepsBitesOffForItsTimeThenEnds()
	{
		StartWith(Constants.MagicType.kInvincibility, 2);
		Raptor(3, 0, true);
		host.Run("press GameUI.OnInvincibilityPressed");
		Assert.True(Player.isInvincible);
		Assert.Equal("Invincibility", Player.myRenderer[0].material.name);
		float health = Game.healthSlider.CurrentValue;

		// A press while invincible spends nothing.
		host.Run("press GameUI.OnInvincibilityPressed");
		Assert.Equal(1, MagicSpellButton.GetMagicSpellCount(Constants.MagicType.kInvincibility));

		// 4 + stamina 8 / 2 = 8 s.
		host.Run("wait 7.9");
		Assert.True(Player.isInvincible);
		Assert.Equal(health, Game.healthSlider.CurrentValue);
		host.Run("wait 0.2");
		Assert.False(Player.isInvincible);
		Assert.NotEqual("Invincibility", Player.myRenderer[0].material.name);
		host.Run("wait 2");
		Assert.True(Game.healthSlider.CurrentValue < health);
	}

	[Fact]
	public void HealthRefillsTheMeter()
	{
		StartWith(Constants.MagicType.kHealth, 1);
		Raptor(3, 0, true);
		host.Run("wait 2");
		Assert.True(Game.healthSlider.CurrentValue < 100f);
		host.Run("press GameUI.OnHealthPressed");
		Assert.Equal(100f, Game.healthSlider.CurrentValue);
		Assert.Equal(0, MagicSpellButton.GetMagicSpellCount(Constants.MagicType.kHealth));
	}
}
