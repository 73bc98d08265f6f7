using DigitalRuby.ThunderAndLightning;
using UnityEngine;
using static Build;

// The magic spells' parts. On the player prefab: the effects handler (launch effects at the hand, feet
// smoke, the thunder bolt) and the spell prefabs it throws or shoots: fire and ice balls, poison and
// plasma shots (the super spell fires three poison shots). Called while the player prefab is built, so
// all of these are assets.
public static class MagicScene
{
	public static void Equip(KTPlayer player)
	{
		int enemies = player.onlineEnemyLayer.value;

		var effects = Obj("Effects", player.transform).AddComponent<EffectsHandler>();
		effects.poisonLaunchEffect = Obj("PoisonLaunchEffect", effects.transform, false);
		effects.plasmaLaunchEffect = Obj("PlasmaLaunchEffect", effects.transform, false);
		effects.smokeEffect = Obj("FeetSmoke", effects.transform, false);
		effects.thunderEffect = Obj("ThunderBolt", effects.transform, false).AddComponent<KTLightningBoltScript>();
		effects.thunderEffect.StartObject = At("Sky", new Vector3(0, 40f, 0), effects.thunderEffect.transform);

		player.fireballPrefab = Ball("Fireball", enemies);
		player.iceballPrefab = Ball("Iceball", enemies);
		player.poisonEffectPrefab = Shot("PoisonShot", enemies);
		player.plasmaEffectPrefab = Shot("PlasmaShot", enemies);
	}

	static MagicBall Ball(string name, int enemies)
	{
		var go = Obj(name);
		go.AddComponent<Rigidbody>().useGravity = false;
		var sphere = go.AddComponent<SphereCollider>();
		sphere.isTrigger = true;
		sphere.radius = 0.5f;
		var ball = go.AddComponent<MagicBall>();
		ball.damageLayers = enemies;
		return ball;
	}

	static ShootParticleEffect Shot(string name, int enemies)
	{
		var shot = Obj(name).AddComponent<ShootParticleEffect>();
		shot.effectChildTransform = Obj("Particles", shot.transform).transform;
		shot.enemyLayers = enemies;
		return shot;
	}
}
