using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The player's family member (FamilyScene: the leader, by the second spawn point), through the scene
// the host builds and the host's commands.
public class FamilyTests : EngineTest
{

	GameController Game { get { return GameController.SharedController(); } }
	KTPlayer Player { get { return Game.player; } }
	FamilyMember Member { get { return Object.FindObjectOfType<FamilyMember>(); } }
	GameObject CallButton { get { return Game.uiController.uIHandler.gameUI.callButton.gameObject; } }
	// The scene's two raptors by the spawn points.
	Enemy[] Raptors { get { return Object.FindObjectsOfType<Enemy>().Where(e => e.name == "Raptor" && e.isColliderTriggerEnemy).ToArray(); } }

	// An offline adventure; the member is a friend in the saved progress if befriended.
	void StartOffline(bool befriended)
	{
		KTPlayerPrefs.SetInt("OfflineGameStart", 5);
		if (befriended)
			Controller.MakeFamilyFriend(FamilyScene.FamilyNumber);
		StartHost();
		host.Run("wait 1");
		host.Run("press MainPageUI.OnOfflineGamePressed");
		host.Run("press MainPageUI.OnStartOfflineGamePressed");
		host.Run("wait 1");
	}

	// A tap on the call button's handler, shown or not.
	void Call()
	{
		Build.Controls["GameUI.OnCallPressed"].tap("");
		host.Run("wait 0.1");
	}

	[Fact]
	public void MeetingTheMemberBefriendsItSavesItAndItFollows()
	{
		StartOffline(false);
		Assert.Equal(new Vector3(-15, 0, 0), Player.transform.position);
		Assert.Equal(FamilyScene.MeetingPlace, Member.transform.position);
		Assert.NotNull(Member.GetComponent<bl_MiniMapItem>());
		host.Run("wait 9");

		host.Run("joystick -1 0");
		host.Run("wait 1.125");
		host.Run("joystick release");
		Assert.DoesNotContain(Member, Player.familyMembers);
		host.Run("joystick 0 0.3");
		host.Run("wait 0.3");
		host.Run("joystick release");
		Assert.Contains("你找到了一个氏族成员！", output.ToString());
		Assert.Contains(Member, Player.familyMembers);
		Assert.Null(Member.GetComponent<bl_MiniMapItem>());
		Assert.Contains("FamilyFriend_1\t1", File.ReadAllText(Path.Combine(dataPath, "PlayerPrefs.txt")));

		// It stays while it is by the player, and runs after it when it leaves.
		host.Run("wait 1");
		Vector3 stood = Member.transform.position;
		Assert.True(Vector3.Distance(FamilyScene.MeetingPlace, stood) < 0.5f);
		host.Run("joystick 0 1");
		host.Run("wait 2");
		Assert.True(Vector3.Distance(Member.transform.position, stood) > 5f);
		Assert.True(Vector3.Distance(Member.transform.position, Player.transform.position) < Vector3.Distance(stood, Player.transform.position));
	}

	[Fact]
	public void ASavedFriendStartsBesideThePlayerFollowsItAndTheCallButtonShows()
	{
		StartOffline(true);
		Transform p = Player.transform;
		Assert.Contains(Member, Player.familyMembers);
		Assert.Null(Member.GetComponent<bl_MiniMapItem>());
		// The leader's place: 20 to the right of the player and 20 ahead (as the player stood then).
		host.Run("wait 0.1");
		Assert.InRange(Vector3.Distance(Member.transform.position, p.position), 20f, 28.3f);
		Assert.False(CallButton.activeInHierarchy);

		// The raptors wake once the camera is in: with a family, the call button shows.
		host.Run("wait 9");
		Assert.True(CallButton.activeInHierarchy);
		Assert.True(Vector3.Distance(Member.transform.position, p.position) < 20f);
	}

	[Fact]
	public void CallingForHelpSendsTheMemberToTheNearestEnemyAndItAttacks()
	{
		StartOffline(true);
		Enemy[] raptors = Raptors.OrderBy(r => Vector3.Distance(r.transform.position, Player.transform.position)).ToArray();
		host.Run("press GameUI.OnCallPressed");
		Assert.Contains("CallButton is not on screen", output.ToString());
		host.Run("wait 9");

		Call();
		Assert.Contains("[text] Messages/HelpText: 救援就在路上", output.ToString());
		Assert.True(Member.IsHelping);
		Enemy nearest = Object.FindObjectsOfType<Enemy>().Where(e => e.IsVisible && e.State != Constants.EnemyState.kEnemyDead)
			.OrderBy(e => Vector3.Distance(e.transform.position, Player.transform.position)).First();
		Assert.Contains(nearest, raptors);
		float before = Vector3.Distance(Member.transform.position, nearest.transform.position);
		Assert.True(before > 5f);
		host.Run("wait 0.5");
		Assert.True(Vector3.Distance(Member.transform.position, nearest.transform.position) < before);

		// At the enemy it attacks until the enemy dies, then it follows the player again.
		host.Run("wait 3");
		Assert.Equal(Constants.EnemyState.kEnemyDead, nearest.State);
		Assert.False(Member.IsHelping);
		Assert.Contains(raptors, r => r != nearest && r.State != Constants.EnemyState.kEnemyDead);
	}

	[Theory]
	[InlineData(true, true, "救援就在路上")]
	[InlineData(false, true, "你还没有士兵")]
	[InlineData(true, false, null)]
	public void TheHelpStateSaysWhetherHelpComes(bool befriended, bool enemyNear, string text)
	{
		StartOffline(befriended);
		if (!enemyNear)
			foreach (Enemy enemy in Object.FindObjectsOfType<Enemy>())
				enemy.gameObject.SetActive(false);
		// The raptors by the spawn points come once the camera is in.
		host.Run("wait 9");
		Call();
		string shown = output.ToString();
		Assert.Equal(text != null, shown.Contains("Messages/HelpText"));
		if (text != null)
			Assert.Contains("[text] Messages/HelpText: " + text, shown);
		Assert.Equal(befriended && enemyNear, Member.IsHelping);
	}

	[Fact]
	public void AFriendSavedAsDeadLiesDeadWhileThePlayerMoves()
	{
		Controller.KillFamilyMember(FamilyScene.FamilyNumber);
		StartOffline(true);
		host.Run("joystick 1 0");
		host.Run("wait 2");
		Assert.True(Member.model.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Dead"));
	}

	[Fact]
	public void TheMemberRunsAtDoubleSpeedWhileThePlayerDoes()
	{
		StartOffline(true);
		host.Run("wait 9");
		Assert.Equal(600f, Member.speed);
		host.Run("press GameUI.OnDoubleRunPressed");
		Assert.Equal(1200f, Member.speed);
		host.Run("press GameUI.OnDoubleRunReleased");
		Assert.Equal(600f, Member.speed);
	}

	[Fact]
	public void TheLeaderGivesBirthInFrontOfThePlayer()
	{
		StartOffline(true);
		Player.MovePlayerToHomePosition();
		host.Run("wait 0.5");
		Vector3 local = Player.transform.InverseTransformPoint(Member.transform.position);
		Assert.Equal(new Vector2(-1, 2), new Vector2((float)System.Math.Round(local.x), (float)System.Math.Round(local.z)));
		Assert.NotNull(Member.GetComponent<FamilyBirth>());
		Assert.False(Member.enabled);
		Assert.Equal(RigidbodyConstraints.FreezeAll, Member.GetComponent<Rigidbody>().constraints);
	}
}
