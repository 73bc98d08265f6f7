using System.Globalization;
using System.Linq;
using UnityEngine;
using static Build;

// The player's kin in GamePlayScene. BossAndClanController places its clan data's one member, the
// leader (family number 1), as an adventure starts, at the first boss spawn point (BossScene's)
// plus familyMemberPosOffset: the offset puts it at MeetingPlace, left of the second spawn point
// (-15, 0, 0), where the player starts facing +z. Turned left (`joystick -1 0`, `wait 1.125`,
// `joystick release`), a step (`joystick 0 0.3`, `wait 0.3`) touches it with the attack reach and
// befriends it. A befriended member starts beside the player
// (FamilyMember.PlaceAtBack) and follows it until it is inside the player's follow zone
// (WorkerFollowCollider, 8 around the player).
public static class FamilyScene
{
	public const int FamilyNumber = 1;
	public static readonly Vector3 MeetingPlace = new Vector3(-20f, 0, 0);

	// The member's animator states (FamilyMember's triggers); Dead is held.
	static readonly (string state, float length, bool loop)[] States =
	{
		("Idle", 2f, true),
		("Run", 1f, true),
		("Attack", 1f, true),
		("Howl", 2f, false),
		("Dead", 1f, true),
	};

	public static void Place(GameController gc, BossAndClanController bossAndClan)
	{
		EngineHost.BeginAssets();
		FamilyMember member = bossAndClan.familyMemberPrefab;
		GameObject root = member.gameObject;
		root.tag = "Family";
		// It stands on its feet (the root's origin) and faces +Z.
		var box = root.GetComponent<BoxCollider>();
		box.center = new Vector3(0, 1f, 0);
		box.size = new Vector3(1.4f, 2f, 3f);
		var body = root.GetComponent<Rigidbody>();
		body.mass = 30f;
		body.constraints = RigidbodyConstraints.FreezeRotation;

		var model = Obj("Model", root.transform);
		var animator = model.AddComponent<Animator>();
		foreach (var s in States)
		{
			animator.AddState(s.state, s.length, s.loop);
			animator.AddParameter(s.state, AnimatorControllerParameterType.Trigger);
		}
		var mesh = Obj("Mesh", model.transform).AddComponent<SkinnedMeshRenderer>();
		mesh.materials = new[] { new Material { name = "FamilySkin" }, new Material { name = "FamilyTatoo" } };

		member.model = model;
		member.meshRenderers = new[] { mesh };
		// 600 × the fixed step (0.02) is 12 a second, the player's run.
		member.speed = 600f;
		member.isHelpful = true;
		member.miniMapGraphicPrefab = Obj("FamilyMapGraphic");
		member.miniMapIcon = new Sprite { name = "map_family" };
		EngineHost.EndAssets();

		bossAndClan.myClanData = new[] { new MyClanData { familyNumber = FamilyNumber, shouldBeNear = false, skinMat = new Material { name = "FamilySkin" } } };
		bossAndClan.familyMemberPosOffset = MeetingPlace - bossAndClan.spawnPointsParent.GetChild(0).position;

		// The follow zone where a following member stops: 8 around the player, on the area that
		// follows it (EnemyGeneratorTrigger's SmoothFollow). It has no rigidbody, so only the member
		// hears of it, not the player.
		var zone = At("WorkerFollowCollider", Vector3.zero, Object.FindObjectOfType<SmoothFollow>().transform);
		zone.transform.localPosition = new Vector3(0, 1.5f, 0);
		zone.tag = "WorkerFollowCollider";
		zone.layer = LayerMask.NameToLayer("Ignore Raycast");
		var sphere = zone.AddComponent<SphereCollider>();
		sphere.isTrigger = true;
		sphere.radius = 8f;
	}

	// A line of `show`: where a family member is, its speed (FamilyMember.speed; moving is its speed
	// over the ground), animation, and whether it is helping.
	public static string Describe(FamilyMember member)
	{
		CultureInfo inv = CultureInfo.InvariantCulture;
		Vector3 p = member.transform.position;
		Vector3 v = member.GetComponent<Rigidbody>().velocity;
		AnimatorStateInfo anim = member.model.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
		string animation = States.Select(s => s.state).FirstOrDefault(n => anim.IsName(n)) ?? "?";
		return "family member " + member.familyNumber + (Controller.IsFamilyFriend(member.familyNumber) ? " (friend)" : "")
			+ " at (" + p.x.ToString("0.##", inv) + ", " + p.y.ToString("0.##", inv) + ", " + p.z.ToString("0.##", inv) + ")"
			+ ", speed " + member.speed.ToString("0.##", inv) + ", moving " + new Vector3(v.x, 0, v.z).magnitude.ToString("0.##", inv)
			+ ", animation " + animation + (member.IsHelping ? ", helping" : "");
	}
}
