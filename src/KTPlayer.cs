/*
 * Runs a controllable animal character. Move turns joystick input into a movement state. Update
 * feeds that state to the model's Animator and turning, and FixedUpdate feeds it to the Rigidbody.
 * Collision and trigger callbacks set the water, roof and lava flags and choose one enemy or food
 * object as the current eating candidate; the eat, pick-up and drop methods then act on that
 * candidate and toggle buttons on the shared GameController UI. Jumping, attacking, drinking,
 * magic, high flight and death only raise public Action events for other components to handle.
 * Awake loads the clips that Start's SetupAudioSources needs, and the SetupStartingSound coroutine
 * creates the source that PlayRandomSound later reuses.
 */
using UnityEngine;
using static Constants;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// Expects a Rigidbody and a Collider on this object, and an Animator and a PlayerModel on model;
/// in online mode it also reads a NetworkCharacter for local ownership.
/// </summary>
public class KTPlayer : MonoBehaviour 
{
	/// <summary>
	/// Receives the killingId passed to Die; Die does nothing besides raising this event.
	/// </summary>
	public Action<int> onDeath;

	/// <summary>
	/// Raised by StartDoubleRun and EndDoubleRun after isDoubleRun has been switched.
	/// </summary>
	public Action onHighSpeedStart;
	public Action onHighSpeedEnd;

	public Action onJump;

	public Action onAttack;

	/// <summary>
	/// The bool is the playEatSound flag given to StartDrink.
	/// </summary>
	public Action<bool> onStartDrink;
	public Action onEndDrink;

	public Action onMagicInvincible;
	public Action onMagicFireball;
	public Action onMagicLightening;
	public Action onMagicFrostBall;
	public Action onMagicHealth;
	public Action onMagicPoison;
    public Action onMagicPlasma;
    public Action onMagicSuper;

	public Action onStartFeetBurn;
	public Action onEndFeetBurn;

	public Action onStartHighFly;
	public Action onEndHighFly;

	public Action onOnlineRespawn;

	/// <summary>
	/// Used both as the OverlapSphere radius in CallFamilyMembers and as the distance limit in
	/// CheckForNearbyEnemies.
	/// </summary>
	public float sphereRadius;
	public float attackRadius = 5f;
	/// <summary>
	/// Start overwrites this with the model's authored local Y, so the inspector value only lasts
	/// until then.
	/// </summary>
	public float groundedModelYPos = .04f;
	public float flyingModelYPos;
	public float attackModelYPos = .5f;
    public float deathModelYPos;
	/// <summary>
	/// Model height that SetGroundedPos chooses while the player is on water and canSwim is set.
	/// </summary>
	public float swimmingYPos;
	/// <summary>
	/// While on water, Update never lets the body's world Y drop below this.
	/// </summary>
	public float minYPos;
	public float highFlyingYAddPos = 45f;

	/// <summary>
	/// Gates SetFlyingPos and SetAttackingPos, and together with the swim flags decides whether
	/// Update moves the model toward targetModelYPos.
	/// </summary>
	public bool canFly;
	public bool canChangeModelPosForSwim;
	public bool canSwim;
    public bool changeSwimPosForCub;
    public bool canChangeModelPosOnDeath;
	public bool canHighFly;
	public bool canFlyOnWalk;

	/// <summary>
	/// The running source is either silent or plays at this fixed level, whatever the SFX slider
	/// says; see HandleAdjustVolume.
	/// </summary>
	public float runningVolume = .2f;
	/// <summary>
	/// Index into each renderer's materials array whose main texture UpdateTatoo replaces.
	/// </summary>
	public int tatooMatIndex = 1;

	public GameObject model;

	public LayerMask terrainLayer;
	public LayerMask enemyLayer;
	public LayerMask onlineEnemyLayer;

	/// <summary>
	/// Awake sorts each array by the number in its asset names, so index 0 is the lowest-numbered
	/// clip.
	/// </summary>
	AudioClip[] startingClip, callClips, attackingClip, randomSoundClip;
	AudioClip runningClip, deathClip, jumpClip, flyingClip, swimmingClip, eatingClip, foodPickUpClip, foodDropClip, fireClip;

	public MagicBall fireballPrefab, iceballPrefab;
	public Transform throwHandTransform;

	public RagdollSwitcher ragdollSwitcher;

	public Transform homeTransform;
	public Transform faceTransform;

	public Renderer[] myRenderer;
	public GameObject effectHitTarget;
	public Transform foodPickupLocation;
	public Transform foodDropLocation;
    public PlayerSpawnPoint[] spawnPoints;

	// Player Items
	// FAMILY MEMBER
	[HideInInspector]
	public List<FamilyMember> familyMembers = new List<FamilyMember> ();
    public bool canEditBaby;
    [HideInInspector]
    public Cub cub;

	public Material invincibilityMat;

	public GameObject breathFireObj;

	public ShootParticleEffect plasmaEffectPrefab;
	public ShootParticleEffect poisonEffectPrefab;
	public ShootParticleEffect superEffectTransform;

	// Public Properties
	public Constants.PlayerState State
		{
		get { return state; }
	}

	public float Speed
		{
		// Forward joystick value times Controller.GetSpeed(); it includes the doubling Move
		// applies during double run.
		get { return movingVec.y * Controller.GetSpeed (); }
	}

	public int DamageValue
		{
		get { return damageValue; }
	}

	public bool CanBeFollowed
		{
		// Always false for the player.
		get { return false; }
	}

    public bool IsCub
        {
        get { return isCub; }
    }

    public bool IsCameraRotationComplete
        {
        get { return isCameraRotationComplete; }
    }

	// Position & Rotation Vars
	Transform myTransform;
	Rigidbody myRigidBody;
	Constants.PlayerState state = Constants.PlayerState.kPlayerIdle;

	/// <summary>
	/// x is the turning input that Update applies as yaw; y is the forward speed that DoPhysics
	/// applies as velocity. Move sets both, and Jump and Attack zero them.
	/// </summary>
	Vector2 movingVec = Vector2.zero;
	/// <summary>
	/// Captured by SetupInitialItems and restored by MovePlayerToHomePosition.
	/// </summary>
	Vector3 startingPos, startingAngles;
	[HideInInspector]
	public bool isControllable = true;

	/// <summary>
	/// Move ignores all input until CameraRotationComplete sets this.
	/// </summary>
	bool isCameraRotationComplete = false;

	[HideInInspector]
	public bool
		isOnWater, isHighFlying, isInAir, isInvincible, isDrinking;
	/// <summary>
	/// isDoubleRun doubles forward speed while stamina lasts; isHowling blocks movement velocity;
	/// isPickingUpFood keeps trigger exits from releasing carried food.
	/// </summary>
	bool isDoubleRun, isEating, isHowling, isStoppedByRoof, isPickingUpFood;


	[HideInInspector]
	public bool isSecondAttack;

	[HideInInspector]
	public float
		targetModelYPos, highFlyingYPos;
	/// <summary>
	/// Ranges from 1 to 1.25; set from the level in SetupInitialItems.
	/// </summary>
	float myScale;
	/// <summary>
	/// -1 means no roof is blocking; a roof collision stores the height at which the player hit it.
	/// </summary>
	float highFlyingRoofPosY = -1f;

	[HideInInspector]
	public int damageValue;

	/// <summary>
	/// The single enemy the player turns to face; MakeLookAt claims it and StopLookAt releases it.
	/// </summary>
	Enemy rotationTargetEnemy;

	/// <summary>
	/// All of these are extra AudioSource components added to this object by GetAudioSource.
	/// </summary>
	AudioSource attackSource, runningSource, startingSource, jumpSource, eatingSource, foodPickDropSource, fireSource;

	Collider myCollider;
	Animator modelAnimator;
	[HideInInspector] public Water water = null;
    bool isCub;
	bool canLimitEnemyArea;

	// Eat Objects
	[HideInInspector]
	public Enemy eatingEnemy;
	/// <summary>
	/// Set by PrepareToEat and cleared by EatComplete.
	/// </summary>
	Mushroom eatingMushroom;
	/// <summary>
	/// The Mushroom-tagged object entered by trigger; it carries a Food component whose onFoodEaten
	/// is subscribed while it is held.
	/// </summary>
	GameObject eatingObject;

	[HideInInspector]
	public Material normalMat;

	void Awake ()
	{
		// INIT AUDIO CLIPS
		startingClip = Resources.LoadAll<AudioClip> ("Sounds/Start").OrderBy (t => int.Parse (t.name.Replace ("Player-Start", string.Empty))).ToArray ();
		callClips = Resources.LoadAll<AudioClip> ("Sounds/Call").OrderBy (t => int.Parse (t.name.Replace ("Player-Call-Sound_", string.Empty))).ToArray ();
		attackingClip = Resources.LoadAll<AudioClip> ("Sounds/Attack").OrderBy (t => int.Parse (t.name.Replace ("Player-Attack", string.Empty))).ToArray ();
		randomSoundClip = Resources.LoadAll<AudioClip> ("Sounds/Start").OrderBy (t => int.Parse (t.name.Replace ("Player-Start", string.Empty))).ToArray ();
		runningClip = Resources.Load<AudioClip> ("Sounds/PlayerRunning");
		deathClip = Resources.Load<AudioClip> ("Sounds/Player-Death");
		jumpClip = Resources.Load<AudioClip> ("Sounds/Player-Jump");
		flyingClip = Resources.Load<AudioClip> ("Sounds/Player-Flying");
		swimmingClip = Resources.Load<AudioClip> ("Sounds/Player-Swim");
		eatingClip = Resources.Load<AudioClip> ("Sounds/Player-Eat-Sound");
		foodPickUpClip = Resources.Load<AudioClip> ("Sounds/Player-Food-Pickup");
		foodDropClip = Resources.Load<AudioClip> ("Sounds/Player-Food-Drop");
		fireClip = Resources.Load<AudioClip> ("Sounds/Player-Fire-Sound");
    }

    /// <summary>
    /// Order matters here: myTransform is set before SetStartingPosition and SetupInitialItems use
    /// it, and SetupInitialItems computes myScale before the camera speed reads it.
    /// </summary>
    void Start ()
	{
		// INITIALIZE GENERAL ITEMS
		modelAnimator = model.GetComponent<Animator> ();

		if (ragdollSwitcher)
			{
			ragdollSwitcher.EnableRagdoll (false);
		}

		Invoke ("SetHomeMiniMapObj", .2f);

		myTransform = transform;
		myRigidBody = GetComponent<Rigidbody> ();
		isCameraRotationComplete = false;
		SetupAudioSources ();
		int playerLevel = Controller.GetLevel ();
		int abilityPoints = playerLevel;
		if (abilityPoints > 30)
			abilityPoints = 30;
		// The 200 cap below applies only here; later calls to UpdateDamageValue store
		// Controller.GetAttack() uncapped.
		UpdateDamageValue ();

		if (damageValue > 200)
			damageValue = 200;

		myCollider = GetComponent<Collider> ();
		Vector3 modelPos = model.transform.localPosition;
		// Records the model's authored height so that SetGroundedPos returns the model to it.
		groundedModelYPos = modelPos.y;

		// Registration happens a quarter second later; OnDestroy removes the same handler.
		Invoke ("RegisterForVolumeEvents", .25f);
        
        // SET STARTING POSITION
        if (!isCub)
            SetStartingPosition ();

		SetupInitialItems ();
		
		// Camera follow speed grows with size: a scale of 1.25 gives 5.
		Camera.main.GetComponent<CameraLookAt> ().SetSpeed (myScale * 4f);
	}

	/// <summary>
	/// Resets the state, clears the look target and records the current pose as home, so any
	/// position change must come before this call.
	/// </summary>
	public void SetupInitialItems ()
	{
		// INITIALIZE INITIAL POSITION & ITEMS
		state = Constants.PlayerState.kPlayerIdle;
		movingVec = Vector2.zero;
		startingPos = myTransform.position;
		startingAngles = myTransform.eulerAngles;
		rotationTargetEnemy = null;

		IncreaseDrag ();
		SetGroundedPos (false);

		// SET SCALE
		int level = Controller.GetLevel ();
		// Grows by 0.0125 per level above 1. Level 1 gives 1.0, level 11 gives 1.125, and level 21
		// or higher is clamped to 1.25.
		myScale = 1f + (level - 1) * .0125f;

		if (myScale > 1.25f)
			myScale = 1.25f;

		myTransform.localScale = Vector3.one * myScale;
	}

	void OnDestroy ()
	{
		// REMOVE PLAYER VOLUME EVENTS
		UnRegisterForVolumeEvents ();
	}

	void RegisterForVolumeEvents ()
	{
		// REGISTER VOLUME
		GameController.SharedController ().soundManager.AdjustVolume += new SoundManager.SoundDelegate (HandleAdjustVolume);
	}

	/// <summary>
	/// Removal works with a new delegate instance because delegates compare equal by target and
	/// method; if the object is destroyed before the delayed registration, the removal does
	/// nothing.
	/// </summary>
	void UnRegisterForVolumeEvents ()
	{
		// UNREGISTER VOLUME
		GameController.SharedController ().soundManager.AdjustVolume -= new SoundManager.SoundDelegate (HandleAdjustVolume);
	}

    void SetHomeMiniMapObj()
    {
       
    }

	/// <summary>
	/// Offline only. The player is placed at a random GameController spawn point. Integer
	/// Random.Range excludes its upper bound, so the index is always valid, but an empty array
	/// makes Range return 0 and the indexing throws.
	/// </summary>
	void SetStartingPosition ()
	{
		// SET STARTING POS
		if (Controller.gameModeType == GameModeType.kOffline)
			{
			int randomPosition = UnityEngine.Random.Range (0, GameController.SharedController ().spawnPoints.Length);

			// GET RANDOM POSITION FROM PATHS
			Transform newStartingTransform = GameController.SharedController ().spawnPoints [randomPosition].transform;
			myTransform.position = newStartingTransform.position;

			// CHECK IF IT IS ON FLOOR
			RaycastHit hit;
			// The ray starts 10 units above the spawn point and casts down on terrainLayer to snap
			// onto the ground; without a hit the raw spawn position is kept.
			if (Physics.Raycast (myTransform.position + new Vector3 (0f, 10f, 0f), Vector3.down, out hit, Mathf.Infinity, terrainLayer.value))
				myTransform.position = hit.point;
		}
	}

	/// <summary>
	/// Every source follows the new volume except the running source, which is only on or off: 0.7
	/// sets it to runningVolume (0.2 by default), and 0 mutes it.
	/// </summary>
	void HandleAdjustVolume (float volume)
	{
		// ADJUST AUDIO VOLUMES
		if (attackSource)
			{
			attackSource.volume = volume;
		}

		if (startingSource)
			{
			startingSource.volume = volume;
		}

		if (runningSource)
			{
			if (volume == .0f)
				runningSource.volume = .0f;
			else runningSource.volume = runningVolume;
		}

		if (eatingSource)
			{
			eatingSource.volume = volume;
		}

		if (foodPickDropSource)
			{
			foodPickDropSource.volume = volume;
		}

		if (jumpSource)
			jumpSource.volume = volume;

		if (fireSource)
			fireSource.volume = volume;
	}

	void Update ()
	{
		if (isControllable)
			{
			if (state == Constants.PlayerState.kPlayerRunning || state == Constants.PlayerState.kPlayerWalking)
				{
				// ROTATE PLAYER
				myTransform.Rotate (0, movingVec.x * Time.deltaTime * 2f, 0);

				// HIGH FLY
				if (state == Constants.PlayerState.kPlayerRunning && isHighFlying)
					{
					// A lerp factor of deltaTime closes about that fraction of the remaining
					// height each frame; once a roof is hit, the roof height replaces the flight
					// height.
					float _targetYPos = highFlyingYPos;

					if (isStoppedByRoof)
					  _targetYPos = highFlyingRoofPosY;

					// LERP TO THAT POS
					myTransform.localPosition = Vector3.Lerp (myTransform.localPosition, new Vector3 (myTransform.localPosition.x, _targetYPos, myTransform.localPosition.z), Time.deltaTime);
				}
			}

			// Facing an enemy and tilting on slopes only happen while the player is controllable.
			Look ();
			RotateOnSlope ();
		}

		// MODEL POS 
		if (canFly || canChangeModelPosForSwim || (isCub && changeSwimPosForCub))
          {
           // A factor of 10 * deltaTime closes about a sixth of the gap each frame at 60 fps.
           model.transform.localPosition = Vector3.Lerp(model.transform.localPosition, new Vector3(model.transform.localPosition.x, targetModelYPos, model.transform.localPosition.z), Time.deltaTime * 10f);
		}

		// HANDLE PLAYER PARAMETERS
		if (state != Constants.PlayerState.kPlayerDead)
			{
			// MOVING 
			if (isControllable)
				{
				modelAnimator.SetFloat ("SpeedY", movingVec.y);
				modelAnimator.SetFloat ("SpeedX", movingVec.x);
			}

			if (canSwim)
				{
				// The parameter is written only when it differs from the flag.
				if (modelAnimator.GetBool ("IsInWater") != isOnWater)
					modelAnimator.SetBool ("IsInWater", isOnWater);
			}

			// Input with both components in [0,1) drops the player to idle: (0.5, 0.2) does, while
			// (-0.5, 0) or (0, 3) does not. SetState still refuses this while the player is
			// jumping up or down, attacking or dead.
			if (movingVec.y < 1f && movingVec.x < 1f && movingVec.y >= 0f && movingVec.x >= 0f && state != Constants.PlayerState.kPlayerJumping && state != Constants.PlayerState.kBreathFire)
				SetState (Constants.PlayerState.kPlayerIdle);
		}

		// UNDERWATER FIX
		if (myTransform.position.y < minYPos && isOnWater)
			myTransform.position = new Vector3 (myTransform.position.x, minYPos, myTransform.position.z);
	}

	void FixedUpdate ()
        {
		// Time.deltaTime read inside DoPhysics equals the fixed timestep here, because Unity
		// returns it during FixedUpdate.
		DoPhysics ();
	}

	void OnCollisionEnter (Collision other)
        {
		// Touching terrain or water counts as landing and ends any jump state.
		if (other.gameObject.CompareTag ("Terrain") || other.gameObject.CompareTag ("Water"))
			{
			if (state == Constants.PlayerState.kPlayerJumpingDown)
				state = Constants.PlayerState.kPlayerIdle;

			else if (state == Constants.PlayerState.kPlayerJumping)
				{
				// Removes the jump-complete handler so JumpComplete does not run again after the
				// landing already reset the state.
				model.GetComponent<PlayerModel> ().onJumpComplete -= JumpComplete;
				state = Constants.PlayerState.kPlayerIdle;
				modelAnimator.SetTrigger ("Idle");
				BecomeIdle (true);
			}

			// A low flyer (in the air but not high flying) lands on contact and drops back to
			// idle.
			if (isInAir && !isHighFlying && canHighFly)
				{
				isInAir = false;
				modelAnimator.SetBool ("IsInAir", false);
				modelAnimator.SetTrigger ("Idle");
				BecomeIdle (true);
			}

			// WATER
			if (other.gameObject.CompareTag ("Water"))
				{
				isOnWater = true;
				SetGroundedPos (false);

				// water is only replaced when the collider has a Water component.
				if (other.gameObject.GetComponent<Water> ())
					water = other.gameObject.GetComponent<Water> ();

				// Offline, the drink button is shown and, outside battles mode, enemy placement
				// switches to water rules; online, only the locally owned player shows the button.
				if (Controller.gameModeType == GameModeType.kOffline)
					{
					GameController.SharedController ().uiController.ShowDrinkButton (true);
					if (!Controller.isBattlesMode)
						GameController.SharedController ().enemyGenerator.SetEnemyPlacementForWater ();
				}

				else if (GetComponent<NetworkCharacter> ().photonView.isMine)
					GameController.SharedController ().uiController.ShowDrinkButton (true);
			}
		}
		else if (other.gameObject.CompareTag ("Log"))
			return;

		else if (other.gameObject.CompareTag ("SpecialEffect") && state != Constants.PlayerState.kPlayerDead && isInvincible == false)
			{
			// Deals 10 damage only while attacks are globally enabled; ApplyDamage checks
			// invincibility again.
			if (Constants.canAttack)
				ApplyDamage (10);
		}
		else if (other.gameObject.CompareTag ("Roof") && isInAir && isHighFlying && canHighFly)
			{
			// Update then holds the high-fly height at this value instead of highFlyingYPos.
			highFlyingRoofPosY = myTransform.localPosition.y;
			isStoppedByRoof = true;
		}

		else if (other.gameObject.CompareTag ("Nymph"))
			other.gameObject.GetComponent<Nymph> ().PickUp ();

		else if (other.gameObject.CompareTag ("Lava"))
			{
			if (onStartFeetBurn != null)
				onStartFeetBurn.Invoke ();

			if (other.gameObject.GetComponentInChildren<LavaBurn> ())
				other.gameObject.GetComponentInChildren<LavaBurn> ().PlayBurnSound ();
		}
	}

	/// <summary>
	/// Reverses the water, roof and lava effects of OnCollisionEnter.
	/// </summary>
	void OnCollisionExit (Collision other)
	{
		// WATER
		if (other.gameObject.CompareTag ("Water"))
		    {
			
			if (Controller.gameModeType == GameModeType.kOffline)
				GameController.SharedController ().uiController.ShowDrinkButton (false);
			
			else if (GetComponent<NetworkCharacter> ().photonView.isMine)
				GameController.SharedController ().uiController.ShowDrinkButton (false);

			isOnWater = false;
			water = null;
			// Called after isOnWater is cleared, so the model returns to groundedModelYPos instead
			// of swimmingYPos.
			SetGroundedPos (false);
            
			if (Controller.gameModeType == GameModeType.kOffline && !Controller.isBattlesMode)
				GameController.SharedController ().enemyGenerator.SetEnemyPlacementForLand ();
		}
		else if (other.gameObject.CompareTag ("Roof") && isInAir && canHighFly)
		    {
			isStoppedByRoof = false;
			highFlyingRoofPosY = -1f;

		}
		else if (other.gameObject.CompareTag ("Lava"))
		    {
			if (onEndFeetBurn != null)
				onEndFeetBurn.Invoke ();

			if (other.gameObject.GetComponentInChildren<LavaBurn> ())
				other.gameObject.GetComponentInChildren<LavaBurn> ().StopBurnSound ();
		}
	}

	/// <summary>
	/// One if-else chain, so each trigger is handled under the first tag it matches.
	/// </summary>
	void OnTriggerEnter (Collider other)
	    {
		// ENEMY BASE / AREA
		if (other.CompareTag ("CaveEnter"))
			GameController.SharedController ().enemyGenerator.IsInCave = true;

		else if (other.CompareTag ("CaveExit"))
			GameController.SharedController ().enemyGenerator.IsInCave = false;

		// WISE CAT BASE
		else if (other.CompareTag ("WiseCat"))
			other.gameObject.GetComponent<WiseObject> ().PresentTip ();

		else if (other.CompareTag ("Book"))
			other.gameObject.GetComponent<Book> ().PickUp ();

		else if (other.CompareTag ("OtherMagicItem"))
			other.gameObject.GetComponent<OtherMagicItem> ().PickUp ();

		// ENEMY AREA
		else if (other.CompareTag ("EatEnemy") && other.gameObject.GetComponent<EnemyEatTransform> () && eatingObject == null && eatingEnemy == null)
			PrepareEatEnemy (other.GetComponent<Enemy> ());

		else if (other.gameObject.CompareTag ("Mushroom") && !isPickingUpFood && eatingObject == null && eatingEnemy == null)
		    {
		    // Offline, or for the locally owned online player, the food is stored and onFoodEaten
		    // is subscribed so the buttons hide if it is eaten. Online, ownership of the food is
		    // requested too.
		    if (Controller.gameModeType == GameModeType.kOffline || (Controller.gameModeType == GameModeType.kOnline && GetComponent<NetworkCharacter> ().photonView.isMine))
				{
				// SET OBJECT
				eatingObject = other.gameObject;
				Food f = eatingObject.GetComponent<Food> ();
				f.onFoodEaten += OnFoodEaten;

				// SHOW BUTTON
				GameController.SharedController ().uiController.ShowEatButton (true);
				GameController.SharedController ().uiController.ShowPickUpButton (true);
				GameController.SharedController ().uiController.ShowDropDownButton (false);

				if (Controller.gameModeType == GameModeType.kOnline)
					// REQUEST OWNERSHIP
					eatingObject.GetComponent<Food> ().RequestOwnership ();
			}
		}

		// BABY
		else if (other.CompareTag ("EnemyArea") && canLimitEnemyArea && !isCub)
			GameController.SharedController ().enemyGenerator.CanPlaceEnemies = true;

		else if (other.gameObject.CompareTag ("Chest"))
			other.GetComponent<Chest> ().PickUp ();
		else if (other.CompareTag ("Gem"))
			other.GetComponent<Gem> ().PickUp ();

		else if (other.CompareTag ("Bonfire"))
			other.GetComponent<Bonfire> ().TouchBoneFire ();
        else if (other.CompareTag ("SurpriseObject"))
            other.GetComponent<SurpriseObject>().Collect();
	}

	/// <summary>
	/// Leaving an enemy's eat zone hides the buttons and releases that enemy, unless the player is
	/// carrying it.
	/// </summary>
	void OnTriggerExit (Collider other)
	    {
		// EAT ENEMY + ENEMY BASE
		if (other.CompareTag ("EatEnemy") && other.gameObject.GetComponent<EnemyEatTransform> ())
		    {

			if (Controller.gameModeType == GameModeType.kOffline || (Controller.gameModeType == GameModeType.kOnline && GetComponent<NetworkCharacter> ().photonView.isMine))
				{
				// UNPREPARE EAT 
				EatComplete (false, other.GetComponent<Enemy> ());

				// Only the enemy that was actually stored is released, and only if it is not being
				// carried.
				if (eatingEnemy != null && !isPickingUpFood && eatingEnemy == other.GetComponent<Enemy> ())
					{
					eatingEnemy.onRemoveFromScene -= OnRemoveEatingEnemyFromScene;
					eatingEnemy = null;

				}

				// HIDE BUTTON
				GameController.SharedController ().uiController.ShowEatButton (false);
				GameController.SharedController ().uiController.ShowPickUpButton (false);
			}
		}

		// BABY
		else if (other.CompareTag ("EnemyArea") && canLimitEnemyArea && !isCub)
			GameController.SharedController ().enemyGenerator.CanPlaceEnemies = false;

		// REMOVE EAT 
		if (other.gameObject.CompareTag ("Mushroom") && other.gameObject == eatingObject && !isPickingUpFood)
	    {
			if (eatingObject != null)
		{
				Food f = eatingObject.GetComponent<Food> ();
				f.onFoodEaten -= OnFoodEaten;
			}

			eatingObject = null;
        	GameController.SharedController().uiController.ShowEatButton(false);
			GameController.SharedController().uiController.ShowPickUpButton(false);
		}
	}
	
	/// <summary>
	/// Repeats the enter check on each physics step, so an overlapping enemy is taken as soon as
	/// the previous candidate is released.
	/// </summary>
	void OnTriggerStay (Collider other)
	    {
		// ENEMY AREA
		if (other.CompareTag ("EatEnemy") && other.gameObject.GetComponent<EnemyEatTransform> () && eatingObject == null && eatingEnemy == null)
			PrepareEatEnemy (other.GetComponent<Enemy> ());
	}

	/// <summary>
	/// Matches the removed enemy to the held one by world position, not by reference. On a match it
	/// hides the eat UI, unsubscribes, marks the enemy eatable again online and releases it.
	/// </summary>
	void OnRemoveEatingEnemyFromScene (Enemy enemy)
	    {
		// REMOVE EAT BUTTON
		if (enemy.transform.position == eatingEnemy.transform.position)
		    {
			if (Controller.gameModeType == GameModeType.kOffline || (Controller.gameModeType == GameModeType.kOnline && GetComponent<NetworkCharacter> ().photonView.isMine))
				{
				GameController.SharedController ().uiController.ShowEatButton (false);
				GameController.SharedController ().uiController.ShowPickUpButton (false);
				GameController.SharedController ().uiController.EnemyEatReleased ();

				eatingEnemy.onRemoveFromScene -= OnRemoveEatingEnemyFromScene;
				SetEatingEnemyBeEaten (true);
				eatingEnemy = null;
			}
		}
	}

	void OnFoodEaten ()
	    {
		// REMOVE EAT 
		if (eatingObject != null)
		    {
			Food f = eatingObject.GetComponent<Food> ();
			f.onFoodEaten -= OnFoodEaten;
		}

		// HIDE BUTTON
		GameController.SharedController ().uiController.ShowEatButton (false);
		GameController.SharedController ().uiController.ShowPickUpButton (false);
		GameController.SharedController ().uiController.ShowDropDownButton (false);
	}

	/// <summary>
	/// Returns true whenever no enemy was held on entry, even if the online ownership or CanBeEaten
	/// checks keep the enemy from being stored; false means another enemy is already held.
	/// </summary>
	public bool PrepareEatEnemy (Enemy enemy)
	    {
		if (eatingEnemy == null)
		    {
			if (Controller.gameModeType == GameModeType.kOffline || (Controller.gameModeType == GameModeType.kOnline && GetComponent<NetworkCharacter> ().photonView.isMine && enemy.GetComponent<EnemyEatTransform> ().CanBeEaten ()))
				{
				eatingEnemy = enemy;
				eatingEnemy.onRemoveFromScene += OnRemoveEatingEnemyFromScene;

				// SHOW BUTTON
				GameController.SharedController ().uiController.ShowEatButton (true);

				// The pick-up option is only offered offline.
				if (Controller.gameModeType == GameModeType.kOffline)
				{
					// PICK UP
					GameController.SharedController ().uiController.ShowPickUpButton (true);
					GameController.SharedController ().uiController.ShowDropDownButton (false);
				}
			}
			return true;
		}

		return false;
	}

	/// <summary>
	/// The mushroom is stored for any player, but only the local or offline player has the buttons
	/// changed.
	/// </summary>
	public void PrepareToEat (Mushroom mushroom)
	    {
		if (eatingMushroom == null)
		    {
			eatingMushroom = mushroom;

			if (Controller.gameModeType == GameModeType.kOffline || (Controller.gameModeType == GameModeType.kOnline && GetComponent<NetworkCharacter> ().photonView.isMine))
			    {
				// SHOW BUTTON
				GameController.SharedController ().uiController.ShowEatButton (true);
				GameController.SharedController ().uiController.ShowPickUpButton (false);
				GameController.SharedController ().uiController.ShowDropDownButton (false);

            }
		}
	}

	/// <summary>
	/// Online only: tells the held enemy's EnemyEatTransform whether it may currently be eaten.
	/// </summary>
	public void SetEatingEnemyBeEaten (bool canBeEaten)
	{
		// SET EVENT FOR ENEMY
		if (eatingEnemy && Controller.gameModeType == GameModeType.kOnline)
			eatingEnemy.GetComponent<EnemyEatTransform> ().SetCanBeEaten (canBeEaten);
	}

    public void CheckForOwnershipForOnlineGame()
    {
        if (eatingEnemy != null && eatingEnemy.GetComponent<NetworkEnemy> ())
            eatingEnemy.GetComponent<NetworkEnemy>().CheckAndRequestOwnership();
    }

    // PRIVATE METHODS
    void SetupAudioSources ()
	{
		// ATTACKING SOUND
		float volume = Controller.GetSFXValue ();
        
		attackSource = GetAudioSource (callClips [0], volume);

		// EATING SOUND
		eatingSource = GetAudioSource (eatingClip, volume, true);

		// FOOD DROP SOUND
		foodPickDropSource = GetAudioSource (foodDropClip, volume);

		if (volume == 0)
			runningSource = GetAudioSource (null, 0, true);

		else
			runningSource = GetAudioSource (null, runningVolume, true);

		jumpSource = GetAudioSource (jumpClip, volume);
		fireSource = GetAudioSource (fireClip, volume);
	}

	void PlayStartingSource ()
	{
		// SETUP STARTING SOUND
		startingSource.clip = startingClip [Controller.GetStartClipIndex (startingClip.Length)];
		startingSource.volume = Controller.GetSFXValue ();
		startingSource.Play ();
	}

	void PlayRandomSound ()
	{
		startingSource.clip = randomSoundClip [Controller.GetStartClipIndex (randomSoundClip.Length)];
		startingSource.volume = Controller.GetSFXValue ();
		startingSource.Play ();
	}

	/// <summary>
	/// A coroutine. After half a second it creates the starting source, plays a start clip and then
	/// plays a random clip every 30 seconds.
	/// </summary>
	public IEnumerator SetupStartingSound ()
	{
		// SETUP STARTING SOUND
		yield return new WaitForSeconds (.5f);

		// VARIABLE INIT
		startingSource = GetAudioSource (startingClip [0], Controller.GetSFXValue ());
		PlayStartingSource ();
		InvokeRepeating ("PlayRandomSound", 30, 30);
	}

	/// <summary>
	/// Each call adds another AudioSource component. Because playOnAwake is off, nothing plays
	/// until Play is called.
	/// </summary>
	AudioSource GetAudioSource (AudioClip clip, float volume, bool loop = false)
	    {
		// INITIALIZE AUDIO SOURCE
		AudioSource aS = gameObject.AddComponent<AudioSource> ();
		aS.clip = clip;
		aS.playOnAwake = false;
		aS.loop = loop;
		aS.rolloffMode = AudioRolloffMode.Linear;
		aS.volume = volume;

		return aS;
	}

	/// <summary>
	/// Example: on water with canSwim and no forcing, the target becomes swimmingYPos; forcing, or
	/// being off water, gives groundedModelYPos. The target is left unchanged when no fly, swim or
	/// cub flag applies and nothing is forced.
	/// </summary>
	public void SetGroundedPos (bool isForcedGround = false)
	    {
		// SET Y MODEL POSITION
		if (canFly || canChangeModelPosForSwim || canSwim || isForcedGround || (isCub && changeSwimPosForCub))
		    {
			if (isOnWater && !isForcedGround && canSwim)
				targetModelYPos = swimmingYPos;

			else targetModelYPos = groundedModelYPos;
		}
	}

	/// <summary>
	/// Does nothing unless canFly is set; SetAttackingPos below follows the same rule.
	/// </summary>
	public void SetFlyingPos ()
	    {
		// SET Y MODEL POSITION
		if (canFly)
			targetModelYPos = flyingModelYPos;
	}

	public void SetAttackingPos ()
	    {
		// SET Y MODEL POSITION
		if (canFly)
			targetModelYPos = attackModelYPos;
	}

	/// <summary>
	/// In the air the state is not changed; only the InAir animation trigger fires. The movement
	/// sound is chosen by priority: air, then water, then land.
	/// </summary>
	void Walk ()
	    {
		// PLAYER MOVE
		DecreaseDrag ();

		// CHANGE MODEL POSITION
		if (isInAir)
			modelAnimator.SetTrigger ("InAir");

		else if (!isOnWater || (isOnWater && !canSwim))
			SetState (Constants.PlayerState.kPlayerWalking);

		else SetState (Constants.PlayerState.kPlayerWalking);

		if (isInAir)
			PlayRunningSound (RunningSoundType.kRunningInAir);

		else if (isOnWater)
			PlayRunningSound (RunningSoundType.kRunningOnWater);

		else PlayRunningSound (RunningSoundType.kRunningOnLand);

		// SET FLYING POS
		if (canFlyOnWalk)
			SetFlyingPos ();

		else SetGroundedPos ();
	}

	/// <summary>
	/// On water with canSwim, a run becomes the walking state. isForced only reaches SetState on
	/// the running path.
	/// </summary>
	void Run (bool isForced = false)
	    {
		// RUN
		DecreaseDrag ();

		if (!isOnWater || (isOnWater && !canSwim))
			SetState (Constants.PlayerState.kPlayerRunning, isForced);

		else SetState (Constants.PlayerState.kPlayerWalking);

		if (isInAir)
			PlayRunningSound (RunningSoundType.kRunningInAir);

		else if (isOnWater)
			PlayRunningSound (RunningSoundType.kRunningOnWater);

		else PlayRunningSound (RunningSoundType.kRunningOnLand);

		// SET FLYING POS
		if (state == Constants.PlayerState.kPlayerRunning)
		    {
			if (movingVec.y > 0f)
				SetFlyingPos ();

			else SetGroundedPos ();
		}
	}

	/// <summary>
	/// A new state is accepted if it differs and the current state is not jumping up or down,
	/// attacking or dead, or if isForcing is set and the player is not dead. Example: attacking to
	/// idle is refused without forcing and accepted with it, while dead can never be left. Each
	/// accepted change also stops any howl.
	/// </summary>
	public void SetState (Constants.PlayerState newState, bool isForcing = false)
	    {
		// SET STATE
		if ((state != newState) && (state != Constants.PlayerState.kPlayerJumpingUp && state != Constants.PlayerState.kPlayerJumpingDown && state != Constants.PlayerState.kPlayerAttacking && state != Constants.PlayerState.kPlayerDead) || (isForcing && state != Constants.PlayerState.kPlayerDead))
			{
			state = newState;

			if (newState == Constants.PlayerState.kPlayerIdle)
				StopRunningSound ();

			StopHowl ();
		}
	}

	public void PlayJumpSound ()
	{
		// PLAY JUMP SOUND
		jumpSource.Play ();
	}

	public void PlayAttackSound ()
	{
		// PLAY ATTACK SOUND
		attackSource.clip = attackingClip [Controller.GetAttackClipIndex (attackingClip.Length)];
		attackSource.Play ();
	}

	void DoPhysics ()
	    {
		// Handle PlayerPhysics
		if (((state == Constants.PlayerState.kPlayerWalking) || (state == Constants.PlayerState.kPlayerRunning)) && !isHowling && isControllable)
		    {
			// Forward velocity is replaced each step, but the vertical component is kept so
			// gravity and jump forces keep working.
			Vector3 forward = transform.TransformDirection (Vector3.forward);
			
			Vector3 targetVelocity = forward * movingVec.y;
			targetVelocity.y = myRigidBody.velocity.y;
			myRigidBody.velocity = targetVelocity;
		}

		else if (state == Constants.PlayerState.kPlayerJumpingUp)
			myRigidBody.AddForce (Vector3.up * Time.deltaTime * 30000);

		if (state == Constants.PlayerState.kPlayerJumpingDown)
			myRigidBody.AddForce (Vector3.down * Time.deltaTime * 50000);

		// A low flyer gets a constant upward push of 300 each step.
		if (!isHighFlying && isInAir && canHighFly)
			myRigidBody.AddForce (Vector3.up * 300);
	}

	/// <summary>
	/// Once the delay ends, a high flyer goes back to a forced run so it keeps moving; anyone else
	/// goes idle. Nothing happens if the player has died in the meantime.
	/// </summary>
	public IEnumerator GoToIdle (float delay, bool isForcing = false)
	    {
		yield return new WaitForSeconds (delay);

		// GO TO IDLE STATE
		if (state != Constants.PlayerState.kPlayerDead)
		    {
			if (isHighFlying)
				Run (true);

			else BecomeIdle (isForcing);
		}
	}

	/// <summary>
	/// TakeDamage starts this by name, so StopCoroutine("GoToIdleForced") can cancel the previous
	/// one.
	/// </summary>
	IEnumerator GoToIdleForced (float delay)
	    {
		yield return new WaitForSeconds (delay);

		// GO TO IDLE STATE
		if (state != Constants.PlayerState.kPlayerDead)
			BecomeIdle (true);
	}

	public void IncreaseDrag ()
	{
	}

	public void DecreaseDrag ()
	{
	}

	/// <summary>
	/// The ray runs from the collider centre down by the collider's full height. On terrain the
	/// body tilts toward the ground normal at a lerp of 2 * deltaTime; on anything else, or with no
	/// hit, pitch and roll reset and yaw is kept.
	/// </summary>
	void RotateOnSlope ()
	    {
		// ROTATE PLAYER ON SLOPE
		Ray ray = new Ray (myCollider.bounds.center, Vector3.down);
		RaycastHit hit;

		if (Physics.Raycast (ray, out hit, myCollider.bounds.extents.y * 2f, terrainLayer))
		    {
			if (hit.transform.tag.Equals (("Terrain")))
			    {
				Quaternion tempTargetRotation = Quaternion.FromToRotation (transform.up, hit.normal) * myTransform.rotation;
				tempTargetRotation.eulerAngles = new Vector3 (tempTargetRotation.eulerAngles.x, tempTargetRotation.eulerAngles.y, tempTargetRotation.eulerAngles.z);
				myTransform.rotation = Quaternion.Lerp (myTransform.rotation, tempTargetRotation, Time.deltaTime * 2f);
			}
			else
			    {
				myTransform.localEulerAngles = new Vector3 (0, myTransform.localEulerAngles.y, 0);
			}
		}
		else
		    {
			myTransform.localEulerAngles = new Vector3 (0, myTransform.localEulerAngles.y, 0);
		}
	}

	/// <summary>
	/// Turns only the yaw toward the look target when it is within 20 units, and only while idle,
	/// taking damage or attacking.
	/// </summary>
	void Look ()
	    {
		if ((state == Constants.PlayerState.kPlayerIdle) || (state == Constants.PlayerState.kPlayerTakingDamage) || (state == Constants.PlayerState.kPlayerAttacking))
		    {
			if (rotationTargetEnemy != null)
				{
				float distance = Vector3.Distance (rotationTargetEnemy.transform.position, myTransform.position);

				if (distance < 20f)
					{
					Quaternion targetRotation = Quaternion.LookRotation (rotationTargetEnemy.transform.position - myTransform.position);
					targetRotation.eulerAngles = new Vector3 (myTransform.eulerAngles.x, targetRotation.eulerAngles.y, myTransform.eulerAngles.z);
					myTransform.rotation = Quaternion.Slerp (myTransform.rotation, targetRotation, Time.deltaTime * 5f);
				}
			}
		}
	}

	/// <summary>
	/// Repeated calls are cheap: the source restarts only when the clip changes or playback has
	/// stopped, so calling this every move does not stutter.
	/// </summary>
	public void PlayRunningSound (RunningSoundType soundType)
	    {
		AudioClip tempClip = runningClip;
		switch (soundType)
		    {
			case RunningSoundType.kRunningOnLand:
				{
					tempClip = runningClip;
					break;
				}
			case RunningSoundType.kRunningOnWater:
				{
					tempClip = swimmingClip;
					break;
				}
			case RunningSoundType.kRunningInAir:
				{
					tempClip = flyingClip;
					break;
				}
		}

		if (runningSource.clip != tempClip)
			{
			runningSource.Stop ();

			if (Controller.GetSFXValue () == 0)
				runningSource.volume = 0;
			else runningSource.volume = runningVolume;

			runningSource.clip = tempClip;
		}

		if (!runningSource.isPlaying)
			runningSource.Play ();
	}

	public void StopRunningSound ()
	    {
		if (runningSource && runningSource.isPlaying)
			runningSource.Stop ();
	}

	/// <summary>
	/// Skips destroyed entries, since Unity objects compare as null once destroyed.
	/// </summary>
	void SendBackFamilyMembers ()
	    {
		// SEND FAMILY TO PLAYER
		for (int i = 0; i < familyMembers.Count; i++)
		    {
			if (familyMembers [i])
				familyMembers [i].BecomeIdle (false, false);
		}
	}

	/// <summary>
	/// Returns true only when it claims an empty slot; it returns false when any enemy, including
	/// this same one, already holds it.
	/// </summary>
	public bool MakeLookAt (Enemy enemy)
	    {
		// SET ROTATION TARGET ENEMY
		if (rotationTargetEnemy == null)
			rotationTargetEnemy = enemy;

		else if (rotationTargetEnemy != enemy)
			return false;

		else if (rotationTargetEnemy == enemy)
		    {
			return false;
		}

		return true;
	}

	/// <summary>
	/// Only the enemy that holds the slot can release it.
	/// </summary>
	public void StopLookAt (Enemy enemy)
	    {
		// REMOVE ROTATION TARGET ENEMY
		if (rotationTargetEnemy != null && rotationTargetEnemy == enemy)
			rotationTargetEnemy = null;
	}

	/// <summary>
	/// The eating target is chosen by priority: enemy first, then mushroom, then food object. With
	/// isComplete false, only the buttons are hidden and the mushroom may be released.
	/// </summary>
	public void EatComplete (bool isComplete = false, Enemy enemy = null, Mushroom mushroom = null)
	    {
		// HIDE EAT BUTTON
		GameController.SharedController ().uiController.ShowEatButton (false);
		GameController.SharedController ().uiController.ShowPickUpButton (false);

		if (isComplete)
		    {
			if (eatingEnemy != null)
			    {
				eatingEnemy.CheckForEatQuestCompletion ();
				// eatingEnemy itself is not cleared in this method.
				eatingEnemy.Remove (true);
			}
			else if (eatingMushroom != null)
				eatingMushroom.Eat ();

			else if (eatingObject != null)
			    {
				// HIDE MUSHROOM
				eatingObject.gameObject.SetActive (false);
				eatingObject.GetComponent<Food> ().EatFood ();

				if (eatingObject != null)
				    {
					Food f = eatingObject.GetComponent<Food> ();
					f.onFoodEaten -= OnFoodEaten;
				}

				eatingObject = null;

				StopEatSource ();
			}

			// REFILL HUGER
			GameController.SharedController ().uiController.RefillHunger ();

			// PLAY CURRANT WORM SOUND
			GameController.SharedController ().soundManager.PlayFoodEatenSound ();
		}

		// REMOVE EAT ENEMY OR MUSHROOM
		if ((eatingMushroom == mushroom && mushroom != null) || mushroom == null)
			eatingMushroom = null;
	}

	/// <summary>
	/// Input is ignored until the camera rotation finishes, and while attacking, jumping or dead.
	/// </summary>
	public void Move (Vector2 movingVal)
	    {
		// MOVE PLAYER
		if (isCameraRotationComplete)
		    {
			if ((state != Constants.PlayerState.kPlayerAttacking) && (state != Constants.PlayerState.kPlayerJumping) && (state != Constants.PlayerState.kPlayerDead))
			    {
				// SET STATE					

				movingVec = movingVal;

				// SET EXTRA SPEED
				float speedValue = 1f;

				// Stamina is drawn on every Move call during double run, and speed doubles only
				// while the bar reports that stamina was taken.
				if (isDoubleRun && GameController.SharedController ().uiController.DepleteStaminaBar ())
					speedValue = 2.0f;

				movingVec.y *= speedValue;

				// Assigns the state directly, bypassing the SetState rules, so a move immediately
				// cancels other states.
				state = Constants.PlayerState.kPlayerIdle;

				if (isDrinking)
					EndDrink ();

				else if (isEating)
					{
					EndEat ();
					GameController.SharedController ().uiController.EnemyEatReleased ();
				}
				// Only 0 < y < 4 walks. For example, y = 3 walks, y = 5 or a doubled 3 (6) runs,
				// and y = 0 or a negative value also picks running, which Update's idle check then
				// turns into idle when both axes lie in [0,1).
				if (movingVec.y < 4f && movingVec.y > 0f)
					state = Constants.PlayerState.kPlayerWalking;

				else state = Constants.PlayerState.kPlayerRunning;

				// IF HOWLING
				if (isHowling)
					state = Constants.PlayerState.kPlayerIdle;

				// DO ACTION
				else if (state == Constants.PlayerState.kPlayerWalking)
					Walk ();

				else if (state == Constants.PlayerState.kPlayerRunning)
					Run ();

				else if (state != Constants.PlayerState.kPlayerDead)
					BecomeIdle ();
			}
		}
	}

	/// <summary>
	/// Goes through SetState, so without forcing it will not interrupt a jump, an attack or death.
	/// </summary>
	public void BecomeIdle (bool isForcing = false)
	    {
		// IF PLAYER IN THE AIR LOOP
		if (isInAir)
			modelAnimator.SetTrigger ("InAir");

		// CALL IDLE
		SetState (Constants.PlayerState.kPlayerIdle, isForcing);
		StopRunningSound ();

		IncreaseDrag ();
		SetGroundedPos ();
	}
    

    /// <summary>
    /// The event does the actual jump; zeroing movingVec stops DoPhysics from pushing the body
    /// forward during it.
    /// </summary>
    public void Jump ()
	    {
		// JUMP
		if (onJump != null)
			onJump.Invoke ();

		if (isControllable)
			movingVec = Vector2.zero;
	}

	/// <summary>
	/// Unsubscribes itself from the model event, then forces idle after a near-zero delay through
	/// GoToIdle, which keeps high flyers running.
	/// </summary>
	public void JumpComplete ()
	    {
		PlayerModel playerModel = model.GetComponent<PlayerModel> ();
		playerModel.onJumpComplete -= JumpComplete;

		// GO TO IDLE
		StartCoroutine (GoToIdle (0.001f, true));
	}

	public void Attack ()
	    {
		// ATTACK
		if (onAttack != null)
			onAttack.Invoke ();

		if (isControllable)
			movingVec = Vector2.zero;
	}

	/// <summary>
	/// Same pattern as JumpComplete, for the attack animation.
	/// </summary>
	public void AttackComplete ()
	    {
		PlayerModel playerModel = model.GetComponent<PlayerModel> ();
		playerModel.onCompleteAttackComplete -= AttackComplete;

		// FORCE ATTACK
		StartCoroutine (GoToIdle (.001f, true));
	}

	public void Die (int killingId)
	    {

		if (onDeath != null)
			onDeath.Invoke (killingId);
	}

	/// <summary>
	/// Uses a temporary source that is destroyed once the clip length has passed.
	/// </summary>
	public void PlayDeathSound ()
	    {
		// PLAY DIE SOUND
		AudioSource sound = GetAudioSource (deathClip, Controller.GetSFXValue ());
		sound.Play ();

		Destroy (sound, sound.clip.length);
	}

	/// <summary>
	/// Making the body kinematic and turning off the collider and animator leaves the ragdoll bones
	/// to physics; nothing happens without a ragdollSwitcher.
	/// </summary>
	public void EnableRagdoll ()
	    {
		// ENABLE RAGDOLL
		if (ragdollSwitcher)
		    {
			myRigidBody.isKinematic = true;
			myCollider.enabled = false;
			modelAnimator.enabled = false;
			myCollider.enabled = false;
			ragdollSwitcher.EnableRagdoll (true);
		}
	}

	public float GetXJoystickValue ()
	    {
		return movingVec.x;
	}

	public bool CanTakeDamage () {
		if (state == Constants.PlayerState.kPlayerDead) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Only disables the call button, when no provoked enemy is within sphereRadius; it never
	/// enables it.
	/// </summary>
	public void CheckForNearbyEnemies ()
	    {
		// DISABLE CALL BUTTOn
		Enemy[] provokedEnemies = GameController.SharedController ().enemyGenerator.GetProvokedEnemies ();
		bool canEnableCallButton = false;

		foreach (Enemy enemy in provokedEnemies)
		    {
			float dist = Vector3.Distance (myTransform.position, enemy.transform.position);
			if (dist < sphereRadius)
			    {
				canEnableCallButton = true;
				break;
			}
		}

		if (!canEnableCallButton)
			GameController.SharedController ().uiController.DisableCallButton ();
	}

	public void CheckForEnablingCallButton ()
	    {
		if (familyMembers.Count > 0)
			GameController.SharedController ().uiController.EnableCallButton ();
	}

	/// <summary>
	/// Returns whether ReduceHealth reported death. An invincible player, or a non-multiplayer hit
	/// while attacks are disabled, loses no health and gets false. The hit animation is decided
	/// separately by showTakeDamage.
	/// </summary>
	public bool ApplyDamage (int damage, bool isMultiplayerAttack = false, bool showTakeDamage = true)
	    {
		bool isDying = false;

		if (!isInvincible)
		    {
			if (Constants.canAttack || isMultiplayerAttack)
				isDying = GameController.SharedController ().uiController.ReduceHealth (damage);
		}

		if (showTakeDamage)
			TakeDamage ();

		return isDying;
	}

	/// <summary>
	/// Only an idle, non-invincible player reacts. The state is forced to taking damage, and a
	/// forced return to idle is rescheduled for the current animator state length plus 0.05 s,
	/// replacing any pending one.
	/// </summary>
	public void TakeDamage ()
	    {
		// PLAY TAKE DAMAGE ANIMATION
		if (state == Constants.PlayerState.kPlayerIdle && !isInvincible)
		    {
			SetState (Constants.PlayerState.kPlayerTakingDamage, true);
			StopRunningSound ();
			IncreaseDrag ();
			SetGroundedPos ();

			StopCoroutine ("GoToIdleForced");
			modelAnimator.SetTrigger ("GotHit");
			float length = modelAnimator.GetCurrentAnimatorStateInfo (0).length;
			StartCoroutine ("GoToIdleForced", length + .05f);
		}
	}

	public void CameraRotationComplete ()
	    {
		isCameraRotationComplete = true;
	}

	public void ThrowFireball ()
	    {
		if (onMagicFireball != null)
			onMagicFireball.Invoke ();
	}

	public void ApplyInvincibility ()
	    {
		if (onMagicInvincible != null)
			onMagicInvincible.Invoke ();
	}

	public void ThrowIceBall ()
	    {
		if (onMagicFrostBall != null)
			onMagicFrostBall.Invoke ();
	}

	public void ApplyThunderbolt ()
	    {
		if (onMagicLightening != null)
			onMagicLightening.Invoke ();
	}

	public void ApplyHealth ()
	    {
		if (onMagicHealth != null)
			onMagicHealth.Invoke ();
	}

	public void ApplyPoison ()
	    {
		if (onMagicPoison != null)
			onMagicPoison.Invoke ();
	}

	public void ApplyPlasma ()
	    {
		if (onMagicPlasma != null)
			onMagicPlasma.Invoke ();
	}

	public void ApplySuper ()
	    {
		if (onMagicSuper != null)
			onMagicSuper.Invoke ();
	}

	/// <summary>
	/// Restores normalMat on the first renderer only.
	/// </summary>
	void TurnOffInvincibility ()
	    {
		// TURN OFF INVINCIBILITY
		isInvincible = false;
		myRenderer [0].material = normalMat;
	}

	/// <summary>
	/// Finds the nearest living, visible enemy in the sphere and sends every family member after
	/// it. With no such enemy, the result is kHelpNoEnemy.
	/// </summary>
	public Constants.HelpState CallFamilyMembers ()
	    {
        if (state == Constants.PlayerState.kPlayerDead)
            return Constants.HelpState.kHelpNoEnemy;

		Constants.HelpState helpType = Constants.HelpState.kHelpNoEnemy;

		// GET NEAREST ENEMY
		Enemy nearestEnemy = null;
		float prevDist = -1f;

		// The sphere is centred on the collider's bounds centre, but distances below are measured
		// from the transform position.
		Collider[] enemiesInRadius = Physics.OverlapSphere (GetComponent<Collider> ().bounds.center, sphereRadius, enemyLayer.value);

		for (int i = 0; i < enemiesInRadius.Length; i++)
		    {
			if (enemiesInRadius [i].gameObject.GetComponent<Enemy> ())
			    {
				Enemy enemy = enemiesInRadius [i].gameObject.GetComponent<Enemy> ();
				float dist = Vector3.Distance (myTransform.position, enemy.transform.position);


				if ((enemy.State != Constants.EnemyState.kEnemyDead) && enemy.IsVisible)
				    {
					// -1 marks that no enemy has been taken yet, so the first valid one always
					// wins.
					if (prevDist == -1f || dist < prevDist)
					    {
						prevDist = dist;
						nearestEnemy = enemy;
					}
				}
			}
		}

		// SEND FAMILY MEMBERS TO ENEMY
		if (nearestEnemy != null)
		    {
			helpType = Constants.HelpState.kHelpOn;

			float[] offsetXVals = new float[familyMembers.Count];
			Vector3[] offsetDirection = new Vector3[familyMembers.Count];

			// The first four members are sent to the left, forward, right and back sides; any
			// further member keeps a zero offset.
			if (offsetDirection.Length > 0)
				offsetDirection [0] = Vector3.left;
			if (offsetDirection.Length > 1)
				offsetDirection [1] = Vector3.forward;
			if (offsetDirection.Length > 2)
				offsetDirection [2] = Vector3.right;
			if (offsetDirection.Length > 3)
				offsetDirection [3] = Vector3.back;


			// SET OFFSET POSITION
			float offsetX = -3f;
			for (int i = 0; i < offsetXVals.Length; i++)
			    {
				offsetXVals [i] = offsetX;
				offsetX += 1.5f;

				if (i == (offsetXVals.Length / 2 - 1))
					offsetX += 1.5f;
			}

			int refuseCount = 0;
			bool isAnyHelping = false;
			for (int i = 0; i < familyMembers.Count; i++)
			    {
				// Example: with three members, if two refuse and one ends up helping, the result
				// is kHelpOn; if all three refuse and none is helping, the result is
				// kHelpNoFamily.
				if (!familyMembers [i].Help (1f, offsetDirection [i], nearestEnemy.transform))
					refuseCount++;

				if (familyMembers [i].IsHelping)
					isAnyHelping = true;
			}

			// No family is reported when every member (or none at all) refused and none is helping.
			helpType = (isAnyHelping) ? Constants.HelpState.kHelpOn : ((refuseCount == familyMembers.Count) ? Constants.HelpState.kHelpNoFamily : Constants.HelpState.kHelpOn);
		}
		return helpType;
	}

	public void StartDoubleRun ()
	    {
		// Move reads this flag to double forward speed while stamina lasts.
		isDoubleRun = true;

		// START DOUBLE RUN
		if (onHighSpeedStart != null)
			onHighSpeedStart.Invoke ();
	}

	public void EndDoubleRun ()
	    {
		isDoubleRun = false;

		// INCREASE STAMINA 
		if (onHighSpeedEnd != null)
			onHighSpeedEnd.Invoke ();
	}

	public void StartDrink (bool playEatSound)
	    {
		if (onStartDrink != null)
			onStartDrink.Invoke (playEatSound);
	}

	public void EndDrink ()
	    {
		if (onEndDrink != null)
			onEndDrink.Invoke ();
	}

	/// <summary>
	/// The flag is set in any state, but the animation and sound only start when the player is
	/// idle; EndEat mirrors this.
	/// </summary>
	public void StartEat ()
	    {
		// START EAT
		if (!isEating)
		    {
			isEating = true;

			if (state == Constants.PlayerState.kPlayerIdle)
			    {
				modelAnimator.SetTrigger ("Eat");
				PlayEatSource ();
			}
		}
	}

	public void EndEat ()
	    {
		if (isEating)
		    {
			isEating = false;

			if (state == Constants.PlayerState.kPlayerIdle)
			    {
				modelAnimator.SetTrigger ("Idle");
				StopEatSource ();
			}
		}
	}

	/// <summary>
	/// Only acts on the held food object, and only when idle. It hides the object, tells its Food
	/// it was eaten, drops the onFoodEaten subscription and refills water through GameController.
	/// With no food held, the buttons are hidden instead.
	/// </summary>
	public void Eat (bool playSound = true)
	    {
		// EAT
		if ((state == Constants.PlayerState.kPlayerIdle) && (eatingObject != null))
		    {
			// HIDE MUSHROOM
			eatingObject.gameObject.SetActive (false);
			eatingObject.GetComponent<Food> ().EatFood ();

			if (eatingObject != null)
			    {
				Food f = eatingObject.GetComponent<Food> ();
				f.onFoodEaten -= OnFoodEaten;
			}

			eatingObject = null;

			if (playSound)
				PlayEatSource ();

			// REFILL WATER
			GameController.SharedController ().RefillWater ();
		}
		else if (eatingObject == null)
		    {
			GameController.SharedController ().uiController.ShowEatButton (false);
			GameController.SharedController ().uiController.ShowPickUpButton (false);
			GameController.SharedController ().uiController.ShowDropDownButton (false);
		}
	}

	/// <summary>
	/// While isHowling is set, Move keeps the player idle and DoPhysics applies no velocity. When
	/// calling family, StopHowl is tied to the model's howl-complete event; any accepted SetState
	/// also ends the howl.
	/// </summary>
	public void Howl (bool isCallingFamily = false)
	    {
		// HOWL
		if (state != Constants.PlayerState.kPlayerDead)
		    {
			isHowling = true;
			modelAnimator.SetTrigger ("Howl");

			if (isCallingFamily)
			    {
				// STOP HOWLING
				PlayerModel playerModel = model.GetComponent<PlayerModel> ();
				playerModel.onHowlComplete += StopHowl;
			}
		}
	}

	/// <summary>
	/// Unsubscribes from the model event and returns the animation to idle, but only if a howl is
	/// running, so repeated calls are harmless.
	/// </summary>
	void StopHowl ()
	    {
		// ON HOWLING COMPLETE
		if (isHowling)
		    {
			PlayerModel playerModel = model.GetComponent<PlayerModel> ();
			playerModel.onHowlComplete -= StopHowl;
			isHowling = false;

			modelAnimator.SetTrigger ("Idle");
		}
	}

	/// <summary>
	/// Clears the flag without touching the model event subscription.
	/// </summary>
	public void StopHowling (bool goToIdle = false)
	    {
		isHowling = false;

		if (goToIdle)
			modelAnimator.SetTrigger ("Idle");
	}

	public void MakeFamilyMembersHowl ()
	    {
		// MAKE FAMILY HOWL
		foreach (FamilyMember familyMember in familyMembers)
			familyMember.Howl ();
	}

	public void StopFamilyMembersHowl ()
	    {
		// STOP FAMILY HOWLING
		foreach (FamilyMember familyMember in familyMembers)
			familyMember.StopHowling ();
	}

	/// <summary>
	/// Every renderer gets the same editor material picked by index, which must be valid in
	/// characterEditor.mats.
	/// </summary>
	public void UpdateMaterial (int index = 0)
	    {
		// UPDATE MATERIAL
		for (int i = 0; i < myRenderer.Length; i++)
			myRenderer [i].material = GameController.SharedController ().characterEditor.mats [index];
	}

	/// <summary>
	/// Reading renderer.materials gives that renderer its own material copies, so the texture
	/// change does not affect other objects sharing the material.
	/// </summary>
	public void UpdateTatoo (int index = 0)
	    {
		Texture tatooText = GameController.SharedController ().characterEditor.tatooTextures [index];

		// UPDATE MATERIAL
		for (int i = 0; i < myRenderer.Length; i++)
			myRenderer [i].materials [tatooMatIndex].mainTexture = tatooText;
	}

	public void UpdateDamageValue ()
	    {
		// INCREASE DAMAGE
		damageValue = Controller.GetAttack ();
	}

	/// <summary>
	/// A held enemy takes priority over food. An enemy is positioned through its EnemyEatTransform
	/// and marked not eatable, and its ragdoll is switched off. Food is moved to the pickup point
	/// and parented under that point's parent, so it travels with the player.
	/// </summary>
	public void PickedUpFood ()
	    {
		// PLAYER IS PICKING UP THE FOOD
		if (state != Constants.PlayerState.kPlayerDead && eatingEnemy != null)
		    {
			if (Controller.gameModeType == GameModeType.kOffline || (Controller.gameModeType == GameModeType.kOnline && GetComponent<NetworkCharacter> ().photonView.isMine))
			    {
				isPickingUpFood = true;

				// SET PICK UP POSITION FOR ENEMY
				eatingEnemy.GetComponent<EnemyEatTransform> ().SetPickUpPosition (foodPickupLocation);

				// SET BEING EATEN TO FALSE => EnemyEatTransform WON'T INVOLVE
				SetEatingEnemyBeEaten (false);

				if (eatingEnemy.enableRagdoll)
					eatingEnemy.ragdollSwitcher.EnableRagdoll (false);

				eatingEnemy.GetComponent<Food> ().Pick ();

				// PLAY PICK UP SOUND
				foodPickDropSource.clip = foodPickUpClip;
				foodPickDropSource.Play ();
			}
		}

		else if (state != Constants.PlayerState.kPlayerDead && eatingObject != null)
		    {
			isPickingUpFood = true;

			eatingObject.transform.position = foodPickupLocation.position;
			eatingObject.transform.SetParent (foodPickupLocation.parent);

			eatingObject.GetComponent<Food> ().Pick ();

			// PLAY PICK UP SOUND
			foodPickDropSource.clip = foodPickUpClip;
			foodPickDropSource.Play ();
		}

		// HIDE ENEMY EAT OR MUSHROOM EAT
		else if (eatingObject == null || eatingEnemy == null)
		    {
			GameController.SharedController ().uiController.ShowEatButton (false);
			GameController.SharedController ().uiController.ShowPickUpButton (false);
			GameController.SharedController ().uiController.ShowDropDownButton (false);
		}
	}

	/// <summary>
	/// Reverses PickedUpFood. A dropped enemy goes to foodDropLocation under the player root's
	/// parent, is snapped onto terrain 0.1 above a downward hit cast from 5 units up, gets its
	/// ragdoll back and is released as the candidate.
	/// </summary>
	public void DroppedFood ()
	    {
		// PLAYER IS DROPPING THE FOOD
		if (state != Constants.PlayerState.kPlayerDead && eatingEnemy != null)
		    {
			isPickingUpFood = false;

			eatingEnemy.transform.position = foodDropLocation.position;
			eatingEnemy.transform.parent = myTransform.root.parent;

			eatingEnemy.GetComponent<Food> ().Drop ();

			SetEatingEnemyBeEaten (true);

			// GET LEVEL POSITION
			RaycastHit hit;
			if (Physics.Raycast (eatingEnemy.transform.position + new Vector3 (0, 5, 0), Vector3.down, out hit, Mathf.Infinity, terrainLayer.value))
			    {
				eatingEnemy.transform.position = hit.point + new Vector3 (0, 0.1f, 0);
			}
			if (eatingEnemy.enableRagdoll)
				eatingEnemy.ragdollSwitcher.EnableRagdoll (true);

			eatingEnemy.onRemoveFromScene -= OnRemoveEatingEnemyFromScene;
			eatingEnemy = null;

			// PLAY PICK DROP SOUND
			foodPickDropSource.clip = foodDropClip;
			foodPickDropSource.Play ();
		}

		// DROP OBJECT
		else if (state != Constants.PlayerState.kPlayerDead && eatingObject != null)
		    {
			isPickingUpFood = false;

			eatingObject.transform.position = foodDropLocation.position;
			eatingObject.transform.parent = myTransform.root.parent;

			eatingObject.GetComponent<Food> ().Drop ();

			if (eatingObject != null)
			    {
				Food f = eatingObject.GetComponent<Food> ();
				f.onFoodEaten -= OnFoodEaten;
			}

			eatingObject = null;

			// PLAY PICK DROP SOUND
			foodPickDropSource.clip = foodDropClip;
			foodPickDropSource.Play ();
		}

		// HIDE ENEMY EAT OR MUSHROOM EAT
		else if (eatingObject == null || eatingEnemy == null)
		    {
			GameController.SharedController ().uiController.ShowEatButton (false);
			GameController.SharedController ().uiController.ShowPickUpButton (false);
			GameController.SharedController ().uiController.ShowDropDownButton (false);
		}
	}

    public void StartHighFly()
    {
        // START HIGH FLY
        if (onStartHighFly != null)
            onStartHighFly.Invoke();
    }

    public void EndHighFly()
    {
        // END HIGH FLY 
        if (onEndHighFly != null)
            onEndHighFly.Invoke();
    }

    /// <summary>
    /// Returns to the pose saved by SetupInitialItems and asks each family member to reposition
    /// relative to the player.
    /// </summary>
    public void MovePlayerToHomePosition ()
	    {
		// MOVE TO STARTING POS
		myTransform.position = startingPos;
		myTransform.eulerAngles = startingAngles;

		// MOVE FAMILY BEHIND ME
		foreach (FamilyMember fM in familyMembers)
			fM.PlaceInfrontOfPlayer ();
	}

	public void JumpAndPlay ()
	    {
		// JUMP AND PLAY
		if (state != Constants.PlayerState.kPlayerDead)
			modelAnimator.SetTrigger ("JumpAndPlay");
	}

	public void StopJumpAndPlay ()
	    {
		// LOAD IDLE
		if (state != Constants.PlayerState.kPlayerDead)
			modelAnimator.SetTrigger ("Idle");
	}

    /// <summary>
    /// Only the offline or locally owned player plays eating audio; StopEatSource uses the same
    /// check.
    /// </summary>
    public void PlayEatSource()
    {
        if (Controller.gameModeType == GameModeType.kOffline || (Controller.gameModeType == GameModeType.kOnline && this.GetComponent<NetworkCharacter>().photonView.isMine))
            eatingSource.Play();
    }

    public void StopEatSource()
    {
        if (Controller.gameModeType == GameModeType.kOffline || (Controller.gameModeType == GameModeType.kOnline && this.GetComponent<NetworkCharacter>().photonView.isMine))
            eatingSource.Stop();
    }

    public void StopFireBreath ()
	{
		// STOP FIRE BREATH
		breathFireObj.SetActive (false);
		fireSource.Stop ();
	}

	public void PlayFireSource ()
	{
		// PLAY FIRE
		fireSource.Stop ();
		fireSource.Play();
	}

	// ONLINE - RESPAWN
	public void OnlineRespawn ()
	{
		if (onOnlineRespawn != null)
			onOnlineRespawn.Invoke ();
	}
}
