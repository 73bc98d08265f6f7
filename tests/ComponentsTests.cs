/*
 * Loads the host's Components scene, or builds small hierarchies by hand, runs frames on the
 * engine host, and asserts what each component did to its own objects. LoadScene registers the
 * scene's builder before loading it by name and then runs one frame, so the scene's components
 * have had a frame before any assertion. Find<T> looks objects up by name. The last test instead
 * goes through StartHost and the host's text commands, so the click travels the same input path a
 * player's would.
 */
using System;
using DigitalRuby.ThunderAndLightning;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The small components, each with a rule of its own, mostly in the host's Components scene.
public class ComponentsTests : EngineTest
{
	static void LoadScene()
	{
		EngineHost.RegisterScene(ComponentsScene.Name, ComponentsScene.Build);
		SceneManager.LoadScene(ComponentsScene.Name);
		EngineHost.RunFrame();
	}

	/// <summary>
	/// GameObject.Find returns null for a missing name, so a typo here fails as a
	/// NullReferenceException rather than an assertion.
	/// </summary>
	static T Find<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	[Fact]
	public void BordGoesToTheCamerasBottomCornersEightUnitsAhead()
	{
		LoadScene();
		// Camera at (0, 5, -10) looking along z, 60° high, 1280x720: 8 ahead the view is 9.24 high, 16.42 wide.
		Vector3 left = GameObject.Find("Corner Left").transform.position;
		Vector3 right = GameObject.Find("Corner Right").transform.position;
		// Half of the 16.42 wide view is 8.21, so the corners sit at x = ±8.21; half of the 9.24
		// high view is 4.62, and 5 - 4.62 gives the bottom at y = 0.38.
		Assert.Equal(-8.21f, left.x, 2);
		Assert.Equal(8.21f, right.x, 2);
		Assert.Equal(0.38f, left.y, 2);
		// -10 for the camera plus 8 ahead gives z = -2.
		Assert.Equal(-2f, right.z, 3);
	}

	[Fact]
	public void FixShaderQueueRaisesTheRenderersQueueAtOnceAndTheProjectorsAfterATenth()
	{
		LoadScene();
		Assert.Equal(2001, Find<Renderer>("Queue Renderer").sharedMaterial.renderQueue);
		Material projector = Find<Projector>("Queue Projector").material;
		Assert.Equal(3000, projector.renderQueue);
		// The projector's queue still reads 3000 until 0.1 s has run, then becomes 3001.
		EngineHost.Run(0.1f);
		Assert.Equal(3001, projector.renderQueue);
	}

	[Fact]
	public void RandomBotWalksToAPointNearbyAndPicksAnotherOnArrival()
	{
		LoadScene();
		var bot = Find<NavMeshAgent>("Random Bot");
		Vector3 start = bot.transform.position;
		EngineHost.Run(1f);
		Assert.True(bot.hasPath);
		// After one second the bot has moved 3.5 units, to one decimal place.
		Assert.Equal(3.5f, Vector3.Distance(start, bot.transform.position), 1);
		Vector3 before = bot.transform.position;
		// Forty seconds lets the bot arrive; it then has a new path and a new position.
		EngineHost.Run(40f);
		Assert.True(bot.hasPath);
		Assert.NotEqual(before, bot.transform.position);
	}

	[Fact]
	public void ARendererNoLongerSeenRemovesItsFragmentAndTellsItsNymph()
	{
		LoadScene();
		var fragment = GameObject.Find("Fragment");
		// Unity's bool conversion is false for a destroyed object, so the fragment is gone
		// somewhere between 0.9 s and 1.1 s.
		EngineHost.Run(0.9f);
		Assert.True(fragment);
		EngineHost.Run(0.2f);
		Assert.False(fragment);

		var nymph = new GameObject("Nymph");
		nymph.AddComponent<MeshRenderer>();
		var relay = nymph.AddComponent<NymphRenderer>();
		NymphRenderer told = null;
		relay.onBecameInvisibleAction = r => told = r;
		EngineHost.RunFrame();
		Assert.Null(told);
		// A frame while active leaves told null; only deactivating the renderer's object makes the
		// relay call its action with itself.
		nymph.SetActive(false);
		EngineHost.RunFrame();
		Assert.Same(relay, told);
	}

	[Fact]
	public void DemoPathScriptSpinsTheCrate()
	{
		LoadScene();
		var crate = Find<Rigidbody>("Crate");
		Assert.Equal(new Vector3(0.2f, 0.3f, 0.4f), crate.angularVelocity);
		EngineHost.Run(1f);
		Assert.NotEqual(Quaternion.identity, crate.transform.rotation);
	}

	class CountingEffect : EffectSettings
	{
		public int hits;
		public override void OnCollisionHandler(CollisionInfo e) { hits++; }
	}

	[Fact]
	public void OnStartSendCollisionTellsTheNearestEffectAboveAtStartAndOnEachReenable()
	{
		// The effect is a child of the shared root and a sibling of Middle, not an ancestor of
		// Sender, and is still the one told.
		var root = new GameObject("Effect Root");
		var effect = new GameObject("Effect").AddComponent<CountingEffect>();
		effect.transform.SetParent(root.transform);
		var middle = new GameObject("Middle");
		middle.transform.SetParent(root.transform);
		var sender = new GameObject("Sender");
		sender.transform.SetParent(middle.transform);
		sender.AddComponent<OnStartSendCollision>();
		EngineHost.RunFrame();
		Assert.Equal(1, effect.hits);
		// No frame runs between these calls, so the re-enable alone gives the second hit.
		sender.SetActive(false);
		sender.SetActive(true);
		Assert.Equal(2, effect.hits);
	}

	[Fact]
	public void InvadingEnemyHandsItselfToItsDeathHandlers()
	{
		var invader = new GameObject("Invader").AddComponent<InvadingEnemy>();
		// This call has no handler subscribed yet and must finish without error before the handler
		// is tested.
		invader.Died();
		InvadingEnemy dead = null;
		invader.OnDeath += e => dead = e;
		invader.Died();
		Assert.Same(invader, dead);
	}

	[Fact]
	public void PlayerModelSwitcherGivesThePlayerTheAdultModelsParts()
	{
		LoadScene();
		var player = Find<KTPlayer>("Player");
		var adult = Find<ModelDetails>("Adult Model");
		Assert.Null(GameObject.Find("Child Model"));
		Assert.Same(adult.gameObject, player.model);
		Assert.Same(adult.throwHandTransform, player.throwHandTransform);
		Assert.Same(adult.faceTransform, player.faceTransform);
		Assert.Same(adult.pickupLocation, player.foodPickupLocation);
		Assert.Same(adult.dropLocation, player.foodDropLocation);
		Assert.Same(adult.effectHitTarget.gameObject, player.effectHitTarget);
		Assert.NotSame(adult.modelRenderer, player.myRenderer);
		Assert.Equal(adult.modelRenderer, player.myRenderer);
		Assert.Equal(1, player.tatooMatIndex);
	}

	[Fact]
	public void GemPlacerShowsTheGemOnceEveryGuardHasDiedOrHidesTheGuardsOfAnUnlockedGem()
	{
		LoadScene();
		var gem = Find<GemPlacer>("Gem Placer").gem.gameObject;
		var guard1 = Find<Enemy>("Guard 1");
		var guard2 = Find<Enemy>("Guard 2");
		Assert.False(gem.activeSelf);
		guard1.onDeath(guard1);
		// The handler clears the guard's onDeath once it runs, and the gem stays hidden until the
		// second guard dies too.
		Assert.Null(guard1.onDeath);
		Assert.False(gem.activeSelf);
		guard2.onDeath(guard2);
		Assert.True(gem.activeSelf);

		// With the blue gem unlocked, a fresh load leaves neither the gem nor its guards findable,
		// since GameObject.Find skips inactive objects.
		Controller.UnlockGem(GemType.kBlue);
		LoadScene();
		Assert.Null(GameObject.Find("Gem"));
		Assert.Null(GameObject.Find("Guard 1"));
		Assert.Null(GameObject.Find("Guard 2"));
	}

	[Fact]
	public void MiniMapItemPlacerAddsAndRemovesItsIconOnlyWithPrefabAndSprite()
	{
		LoadScene();
		var placer = Find<MiniMapItemPlacer>("Map Marker");
		placer.CreateMiniMapItem();
		var item = placer.GetComponent<bl_MiniMapItem>();
		Assert.Same(placer.miniMapGraphicPrefab, item.GraphicPrefab);
		Assert.Same(placer.miniMapIcon, item.Icon);
		Assert.Equal(10f, item.Size);
		Assert.False(item.OffScreen);
		placer.DestroyMiniMapItem();
		// Object.Destroy takes effect at the end of a frame, hence the frame before checking the
		// item is gone.
		EngineHost.RunFrame();
		Assert.False(item);

		placer.miniMapIcon = null;
		// With the icon null, no bl_MiniMapItem is added.
		placer.CreateMiniMapItem();
		Assert.Null(placer.GetComponent<bl_MiniMapItem>());
	}

	[Fact]
	public void BossGroupReportsItsChildBossOrNone()
	{
		LoadScene();
		var group = Find<BossGroup>("Boss Group");
		Assert.Equal(Constants.EnemyBossType.kBossSpider, group.GetBossType());
		Assert.Equal(default(Constants.BossCategory), group.GetCategory());
		Object.Destroy(GameObject.Find("Boss"));
		// The destroyed boss only disappears after this frame, and the group then reports
		// kBossNone.
		EngineHost.RunFrame();
		Assert.Equal(Constants.EnemyBossType.kBossNone, group.GetBossType());
	}

	// A click at the screen's centre reaches the box the view allocator put 5 over the origin.
	[Fact]
	public void AClickThroughInputToEventReachesOnClickDestroy()
	{
		StartHost();
		host.Run("scene Components");
		host.Run("wait 1");
		// The box is the OnClickDestroy with DestroyByRpc set; it survives the mouse down and is
		// gone once the mouse is released.
		var box = Array.Find(Object.FindObjectsOfType<OnClickDestroy>(), b => b.DestroyByRpc);
		host.Run("mouse down");
		Assert.True(box);
		host.Run("mouse up");
		Assert.Equal(new Vector3(0, 5, -0.5f), InputToEvent.inputHitPos);
		Assert.False(box);
	}
}
