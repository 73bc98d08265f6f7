/*
 * Runs a guarded pickup that grants a potion, a key or points once and then plays a short exit
 * sequence before removing itself. Awake adds NymphModel to the animator's object and
 * NymphRenderer to the renderer's object, and subscribes to their callbacks. PickUp moves the
 * state from idle to blowing petals. The animation callback then switches it to flying, and Update
 * moves it while flying. It is removed either by the delayed DestroySelf or when its renderer
 * leaves view while flying.
 */
using System;
using UnityEngine;

public class Nymph : MonoBehaviour
{
	/// <summary>
	/// Only used in CheckForAlreadyQuestCompletion, where these enemies are destroyed with the
	/// nymph if its item was already unlocked.
	/// </summary>
	public Enemy[] guardingEnemies;

	public PickUpType pickUpType;

	public GameObject pickingObj;

	public PotionType potionType;

	public KeyType keyType;

	[HideInInspector]
	public int freePoints;

	private Camera cutSceneCamera;

	/// <summary>
	/// Controls Update and gates PickUp and OnRendererBecomeInvisible; set to kBlowPetals by PickUp
	/// and to kFly by OnBlowPetalsComplete.
	/// </summary>
	private NymphState state;

	private Transform myTransform;

	private const float speed = 20f;

	private Animator myAnimator;

	private NymphRenderer myRenderer;

	public string actionAnimKey = "BlowPetals";

	private void Awake()
	{
		this.myTransform = base.transform;
		this.myAnimator = base.GetComponentInChildren<Animator>();
		NymphModel nymphModel = this.myAnimator.gameObject.AddComponent<NymphModel>();
		NymphModel animatorModel = nymphModel;
		// Once the petal animation reports completion, the nymph switches to flying.
		animatorModel.onBlowPetalsCompleteAction = (Action<NymphModel>)Delegate.Combine(animatorModel.onBlowPetalsCompleteAction, new Action<NymphModel>(this.OnBlowPetalsComplete));
		// Unity sends OnBecameInvisible only to components on a Renderer's GameObject, so the
		// relay is attached there rather than to this object.
		this.myRenderer = base.GetComponentInChildren<Renderer>().gameObject.AddComponent<NymphRenderer>();
		NymphRenderer nymphRenderer = this.myRenderer;
		nymphRenderer.onBecameInvisibleAction = (Action<NymphRenderer>)Delegate.Combine(nymphRenderer.onBecameInvisibleAction, new Action<NymphRenderer>(this.OnRendererBecomeInvisible));
		if (base.GetComponent<MiniMapItemPlacer>())
		{
			base.GetComponent<MiniMapItemPlacer>().CreateMiniMapItem();
		}
		// Deferred by 0.3 seconds instead of running inside Awake.
		base.Invoke("CheckForAlreadyQuestCompletion", 0.3f);
	}

	private void CheckForAlreadyQuestCompletion()
	{
		// Potion and key pickups already unlocked are removed together with their guards and map
		// markers; points pickups are never removed here.
		if (this.pickUpType == PickUpType.kPotion)
		{
			if (Controller.IsPotionUnlocked(this.potionType))
			{
				foreach (Enemy t in this.guardingEnemies)
				{
					t.HideMiniMapItem();
					UnityEngine.Object.Destroy(t.gameObject);
				}
				if (base.GetComponent<MiniMapItemPlacer>())
				{
					base.GetComponent<MiniMapItemPlacer>().DestroyMiniMapItem();
				}
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
		else if (this.pickUpType == PickUpType.kKey && Controller.IsKeyUnlocked(this.keyType))
		{
			Enemy[] enemies = this.guardingEnemies;
			for (int i = 0; i < enemies.Length; i++)
			{
				Enemy t = enemies[i];
				t.HideMiniMapItem();
				UnityEngine.Object.Destroy(t.gameObject);
			}
			if (base.GetComponent<MiniMapItemPlacer>())
			{
				base.GetComponent<MiniMapItemPlacer>().DestroyMiniMapItem();
			}
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void Update()
	{
		if (this.state == NymphState.kFly)
		{
			// Moves at 20 × 0.75 = 15 units per second while flying, with the cutscene camera
			// tracking it.
			this.myTransform.Translate(this.myTransform.up * Time.deltaTime * 20f * 0.75f);
			if (this.cutSceneCamera)
			{
				this.cutSceneCamera.transform.LookAt(base.transform);
			}
		}
		else
		{
			// Before flying, the held object spins 20 degrees per second about the up axis.
			this.pickingObj.transform.Rotate(Vector3.up * Time.deltaTime * 20f);
		}
	}

	private void OnBlowPetalsComplete(NymphModel model)
	{
		// Unsubscribes so the state change happens once per pickup.
		model.onBlowPetalsCompleteAction = (Action<NymphModel>)Delegate.Remove(model.onBlowPetalsCompleteAction, new Action<NymphModel>(this.OnBlowPetalsComplete));
		this.state = NymphState.kFly;
	}

	private void OnRendererBecomeInvisible(NymphRenderer renderer)
	{
		// Leaving view before the flight starts does not remove the nymph.
		if (this.state == NymphState.kFly)
		{
			this.DestroySelf();
		}
	}

	private void DestroySelf()
	{
		NymphRenderer nymphRenderer = this.myRenderer;
		nymphRenderer.onBecameInvisibleAction = (Action<NymphRenderer>)Delegate.Remove(nymphRenderer.onBecameInvisibleAction, new Action<NymphRenderer>(this.OnRendererBecomeInvisible));
		if (this.cutSceneCamera)
		{
			this.cutSceneCamera.gameObject.SetActive(false);
		}
		if (base.GetComponent<MiniMapItemPlacer>())
		{
			base.GetComponent<MiniMapItemPlacer>().DestroyMiniMapItem();
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void PickUp()
	{
		AdvertisingSystem.ADShowNative();
		// Repeated PickUp calls after the sequence has started change nothing further.
		if (this.state != NymphState.kIdle)
		{
			return;
		}
		this.pickingObj.SetActive(false);
		this.state = NymphState.kBlowPetals;
		this.myAnimator.SetTrigger(this.actionAnimKey);
		string text = string.Empty;
		bool flag = false;
		if (this.pickUpType == PickUpType.kPotion)
		{
			Controller.UnlockPotion(this.potionType);
			switch (this.potionType)
			{
			case PotionType.kRed:
				text = "红色";
				break;
			case PotionType.kBlue:
				text = "蓝色";
				break;
			case PotionType.kBlack:
				text = "黑色";
				break;
			case PotionType.kGreen:
				text = "绿色";
				break;
			}
			text += " 饮剂";
			// Potions grant 2000 currency, keys 200, and points pickups grant freePoints.
			Controller.UpdateCurrency(2000);
			GameController.SharedController().UpdateData(2000, Constants.EnemyType.kEnemyNone, Constants.ExtraType.kExtraNone);
			// When this completes the collection, that message replaces the per-item notice, which
			// the flag suppresses.
			if (Controller.AreAllMagicItemsCollected())
			{
				GameController.SharedController().ShowAchNotification("所有物品都已收集，现在你可以制作你的魔法了", 20);
				GameController.SharedController().StartCoroutine("ShowGiantBossesMessage");
				flag = true;
			}
		}
		else if (this.pickUpType == PickUpType.kKey)
		{
			Controller.UnlockKey(this.keyType);
			switch (this.keyType)
			{
			case KeyType.kBlue:
				text = "蓝色";
				break;
			case KeyType.kGold:
				text = "金色";
				break;
			case KeyType.kGreen:
				text = "绿色";
				break;
			case KeyType.kSilver:
				text = "银色";
				break;
			}
			text += " 钥匙";
			Controller.UpdateCurrency(200);
			GameController.SharedController().UpdateData(200, Constants.EnemyType.kEnemyNone, Constants.ExtraType.kExtraNone);
		}
		else if (this.pickUpType == PickUpType.kPoints)
		{
			text = this.freePoints + " 要点";
			Controller.UpdateCurrency(this.freePoints);
			GameController.SharedController().UpdateData(this.freePoints, Constants.EnemyType.kEnemyNone, Constants.ExtraType.kExtraNone);
		}
		GameController.SharedController().soundManager.PlayPotionSound();
		GameController.SharedController().soundManager.PlayNymphSound();
		if (!flag)
		{
			GameController.SharedController().ShowAchNotification(text + " 收集!", 20);
		}
		this.cutSceneCamera = GameController.SharedController().cutSceneCamera;
		if (this.cutSceneCamera)
		{
			this.cutSceneCamera.gameObject.SetActive(true);
			// Offsets the camera in the nymph's local space; an unrotated nymph has forward
			// (0,0,1), giving local point (0,4,4).
			this.cutSceneCamera.transform.position = base.transform.TransformPoint(base.transform.forward + new Vector3(0f, 4f, 3f));
			this.cutSceneCamera.transform.LookAt(base.transform);
			// Removal is forced after 2 seconds; without a cutscene camera the nymph is destroyed
			// at once and never flies.
			base.Invoke("DestroySelf", 2f);
		}
		else
		{
			this.DestroySelf();
		}
	}
}
