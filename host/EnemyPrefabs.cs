using UnityEngine;
using static Build;

// An enemy as the scripts find it: on the "Enemy" layer, a Rigidbody and a BoxCollider standing on
// its feet (the root's origin) and facing +Z, the Animator on the root (Enemy's model is the root)
// with the states and triggers Enemy and EnemyActions use (Idle, Run, Attack, Dead, and Swim for a
// swimmer; none of them sends events), Enemy itself, EnemyEatTransform (its body can be eaten),
// a mesh (EnemyRenderer goes there), the health bar over it, the blood effect and the end of its
// look-ahead line. Build makes it in the scene, or as a prefab between EngineHost.BeginAssets and
// EndAssets; the caller sets the Enemy's other fields (isColliderTriggerEnemy, onWaterOnly, ...).
public static class EnemyPrefabs
{
	static readonly (string state, float length, bool loop)[] States =
	{
		("Idle", 2f, true),
		("Run", 1f, true),
		// One bite a loop: the enemy bites once per attack length.
		("Attack", 1f, true),
		// Held, so the body stays down.
		("Dead", 1f, true),
	};

	public static GameObject Build(string name, Vector3 size, int maxHealth, int rewardValue, int damageValue, int speed,
		bool canAttack, bool wanders, bool swims = false, Transform parent = null)
	{
		var root = Obj(name, parent);
		root.layer = LayerMask.NameToLayer("Enemy");
		var body = root.AddComponent<Rigidbody>();
		body.mass = 20f;
		body.constraints = RigidbodyConstraints.FreezeRotation;
		var box = root.AddComponent<BoxCollider>();
		box.center = new Vector3(0, size.y / 2f, 0);
		box.size = size;

		var animator = root.AddComponent<Animator>();
		foreach (var s in States) animator.AddState(s.state, s.length, s.loop);
		if (swims) animator.AddState("Swim", 1f, true);
		foreach (var s in States) animator.AddParameter(s.state, AnimatorControllerParameterType.Trigger);
		if (swims) animator.AddParameter("Swim", AnimatorControllerParameterType.Trigger);

		Obj("Mesh", root.transform).AddComponent<MeshRenderer>();
		var bar = Ui("EnergyBar", root.transform);
		bar.transform.localPosition = new Vector3(0, size.y + 0.5f, 0);
		var energyBar = bar.AddComponent<EnergyBar>();
		bar.AddComponent<EnergyBarToolkit.FilledRendererUGUI>();
		var blood = Obj("Blood", root.transform, false);
		blood.transform.localPosition = new Vector3(0, size.y / 2f, 0);
		var lineCastEnd = Obj("LineCastEnd", root.transform);
		lineCastEnd.transform.localPosition = new Vector3(0, size.y / 2f, size.z / 2f + 1f);

		var enemy = root.AddComponent<Enemy>();
		enemy.maxHealth = maxHealth;
		enemy.rewardValue = rewardValue;
		enemy.damageValue = damageValue;
		enemy.speed = speed;
		enemy.canAttack = canAttack;
		enemy.energyBar = energyBar;
		enemy.bloodEffect = blood;
		enemy.lineCastEnd = lineCastEnd.transform;
		enemy.attackClip = AudioClip.Create(name + "-Attack", 44100, 1, 44100, false);
		enemy.deathClip = AudioClip.Create(name + "-Death", 44100, 1, 44100, false);
		enemy.icon = new Sprite { name = name + "-Icon" };
		root.AddComponent<EnemyEatTransform>();
		// Online an enemy is shared through its view; offline Enemy removes NetworkEnemy itself.
		root.AddComponent<PhotonView>();
		root.AddComponent<NetworkEnemy>();
		if (wanders) root.AddComponent<PhysicalIdleMovement>();
		return root;
	}
}
