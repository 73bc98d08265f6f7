/*
 * Tests the small scripts that remove or move objects over time: DeadTime, destroyMe, Bullet and
 * DestroyObject. EngineHost.Run advances the frame loop by the given seconds, and Unity's bool
 * check on an object reports whether it has been destroyed.
 */
using UnityEngine;
using Xunit;

// The small scripts that remove objects or move them over time, run through the frame loop.
public class TimedRemovalTests : EngineTest
{
	[Fact]
	public void DeadTimeRemovesItsObjectOrItsRootAfterDeadTime()
	{
		// The prefab is made between BeginAssets and EndAssets, and at the end it is still alive
		// while its copies are gone.
		EngineHost.BeginAssets();
		var prefab = new GameObject("Effect");
		var dead = prefab.AddComponent<DeadTime>();
		dead.deadTime = 1f;
		EngineHost.EndAssets();

		var parent = new GameObject("Parent");
		var own = Object.Instantiate(prefab, parent.transform);
		var rootHolder = new GameObject("Root");
		// Set on the prefab after the first copy, so only the second copy removes its root holder;
		// the first removes just itself and keeps its parent.
		dead.destroyRoot = true;
		var viaRoot = Object.Instantiate(prefab, rootHolder.transform);

		// At 0.9 s all are alive; by 1.1 s the 1 s deadTime has passed.
		EngineHost.Run(0.9f);
		Assert.True(own && viaRoot && rootHolder);
		EngineHost.Run(0.2f);
		Assert.False(own);
		Assert.True(parent);
		Assert.False(viaRoot);
		Assert.False(rootHolder);
		Assert.True(prefab);
	}

	[Fact]
	public void DestroyMeRemovesItsObjectOnceFrameTimeReachesDeathtimer()
	{
		var go = new GameObject("Temp");
		go.AddComponent<destroyMe>().deathtimer = 0.5f;
		// Worked: deathtimer 0.5, so the object is alive at 0.48 s and gone at 0.52 s.
		EngineHost.Run(0.48f);
		Assert.True(go);
		EngineHost.Run(0.04f);
		Assert.False(go);
	}

	[Fact]
	public void BulletMovesAlongItsForwardAndIsGoneAfterTwoSeconds()
	{
		var go = new GameObject("Bullet");
		go.transform.rotation = Quaternion.Euler(0, 90, 0);
		go.AddComponent<Bullet>();
		EngineHost.Run(1f);
		// A 90 degree turn about y makes forward +x, and 0.8 after 1 s is the bullet's speed per
		// second.
		Assert.Equal(0.8f, go.transform.position.x, 2);
		Assert.Equal(0f, go.transform.position.z, 3);
		// Alive at 1.96 s, gone by 2.06 s.
		EngineHost.Run(0.96f);
		Assert.True(go);
		EngineHost.Run(0.1f);
		Assert.False(go);
	}

	[Fact]
	public void BulletLifetimeIgnoresTimeScaleWhileItsMovementDoesNot()
	{
		Time.timeScale = 0.5f;
		var go = new GameObject("Bullet");
		go.AddComponent<Bullet>();
		EngineHost.Run(1.96f);
		Assert.True(go);
		// Movement is halved: 1.96 × 0.8 × 0.5 ≈ 0.78, yet the bullet is still gone by about 2 s.
		Assert.Equal(0.78f, go.transform.position.z, 2);
		EngineHost.Run(0.1f);
		Assert.False(go);
	}

	[Fact]
	public void DestroyObjectRunsItsTwoTimersIndependently()
	{
		int calls = 0;
		var first = new GameObject("CallbackFirst").AddComponent<DestroyObject>();
		first.destroyDelay = 0.5f;
		first.destroyCallbackDelay = 0.2f;
		first.onDestroyObject = () => calls++;
		var second = new GameObject("DestroyFirst").AddComponent<DestroyObject>();
		second.destroyDelay = 0.2f;
		second.destroyCallbackDelay = 0.5f;
		second.onDestroyObject = () => calls += 100;

		EngineHost.Run(0.3f);
		// By 0.3 s the first callback (0.2 s) has added 1, and the second object was destroyed at
		// 0.2 s before its 0.5 s callback, so its 100 is never added.
		Assert.Equal(1, calls);
		Assert.True(first);
		Assert.False(second);
		EngineHost.Run(0.3f);
		Assert.False(first);
		Assert.Equal(1, calls);
	}
}
