/*
 * Turns player commands (move, jump, melee, spells, drinking, high flight, death and respawn) into
 * animator parameters, rigidbody changes and calls on the KTPlayer component on the same
 * GameObject. Most spells work in two steps: a Magic* method stores a scaled damage value in a
 * field and subscribes a release handler to PlayerModel.onThrow. When the model raises that event,
 * the handler unsubscribes itself, creates the projectile or runs the area query, and reports hit
 * colliders with the stored damage through one of the public onApply* callbacks. Fire breath and
 * ragdoll death follow the same pattern with onApplyFireEffect and onDeathComplete. Every method
 * reads the cached player reference, which Start fills through CheckAndAssignReferences.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class PlayerActions : MonoBehaviour
{	
	/// <summary>
	/// KTPlayer found on this GameObject; it is null until CheckAndAssignReferences runs.
	/// </summary>
	private KTPlayer player;
	
  /// <summary>
  /// Hit callbacks with an already scaled damage value. The array variants get every collider from
  /// one overlap query or ball hit. The single-collider variants are called once for each collider
  /// that a particle effect reports.
  /// </summary>
  public System.Action<Collider[], int> onApplyThunderEffect;
  public System.Action<Collider[], int> onApplyFireBallEffect;
  public System.Action<Collider[], int> onApplyFrostBallEffect;
  public System.Action<Collider, int> onApplyPlasmaMagicEffect;
  public System.Action<Collider, int> onApplyPoisonMagicEffect;
  public System.Action<Collider, int> onApplySuperMagicEffect;

  /// <summary>
  /// Damage is stored here by the casting methods and read later by the release handlers, because
  /// the onThrow event carries no arguments. newMagicDamageValue is shared by poison, plasma and
  /// super, so the latest cast's value is the one applied; fireBallDamageValue is written by both
  /// MagicFireBall and BreathFire.
  /// </summary>
  private int lighteningDamageValue;
  private int fireBallDamageValue;
  private int frostBallDamageValue;
  private int newMagicDamageValue;
  /// <summary>
  /// Fire-breath particle object saved by BreathFire so that OnApplyFireBreathEffect can hide it
  /// when the breath ends.
  /// </summary>
  private GameObject particleObj;

  void Start ()
  {
    CheckAndAssignReferences();
  }

  /// <summary>
  /// onThrow handler added by MagicLightening. It hits every collider on onlineEnemyLayer inside a
  /// sphere of three times attackRadius, using the doubled damage stored at cast time.
  /// </summary>
  private void ApplyThunderEffect()
  {
    PlayerModel playerModel = player.model.GetComponent<PlayerModel>();
    // Removing itself first means the next throw event from another spell or attack does not fire
    // thunder again.
    playerModel.onThrow -= ApplyThunderEffect;

    GameController.SharedController().effectsHandler.ShowThunderEffect(player);

    int damageValue = lighteningDamageValue;
    // The sphere is centred on this collider's bounds; with attackRadius 2 the radius is 6 units.
    Collider[] hitColliders = Physics.OverlapSphere(
			this.GetComponent<Collider>().bounds.center,
      player.attackRadius * 3, player.onlineEnemyLayer.value
		);

    if (onApplyThunderEffect != null)
    {
      onApplyThunderEffect.Invoke(hitColliders, damageValue);
    }

    // A near-zero delay forces the player out of the attack to idle on the next coroutine step after
    // the hit is reported.
    StartCoroutine(player.GoToIdle(0.001f, true));
  }

  /// <summary>
  /// onThrow handler added by MagicFireBall. It spawns the ball at the throw hand's origin and
  /// throws it with the stored damage. The ball's hits are forwarded to onApplyFireBallEffect,
  /// whose subscribers are read when the hit happens, not when the ball is thrown.
  /// </summary>
  private void ReleaseBall()
  {
    PlayerModel playerModel = player.model.GetComponent<PlayerModel>();
    playerModel.onThrow -= ReleaseBall;

    MagicBall ball = Instantiate(player.fireballPrefab);
		ball.transform.parent = player.throwHandTransform;
    ball.transform.localPosition = new Vector3(0, 0, 0);
		ball.onApplyDamage = (hitColliders, damage) =>
		{
			if (onApplyFireBallEffect != null)
			{
				onApplyFireBallEffect(hitColliders, damage);
			}
		};
    ball.Throw(transform, fireBallDamageValue);

    StartCoroutine(player.GoToIdle(0.001f, true));
  }

  /// <summary>
  /// onThrow handler added by MagicFrostBall; same flow as ReleaseBall, but with iceballPrefab and
  /// onApplyFrostBallEffect.
  /// </summary>
  private void ReleaseIceBall()
  {
    PlayerModel playerModel = player.model.GetComponent<PlayerModel>();
    playerModel.onThrow -= ReleaseIceBall;

    MagicBall ball = Instantiate(player.iceballPrefab);
    ball.transform.parent = player.throwHandTransform;
    ball.transform.localPosition = new Vector3(0, 0, 0);
    ball.onApplyDamage = (hitColliders, damage) =>
    {
      if (onApplyFrostBallEffect != null)
      {
        onApplyFrostBallEffect(hitColliders, damage);
      }
    };
    ball.Throw(transform, frostBallDamageValue);

    StartCoroutine(player.GoToIdle(0.001f, true));
  }

	/// <summary>
	/// Subscribed only by PlayerDeath and only when a ragdollSwitcher exists; it switches to the
	/// ragdoll once the death animation reports completion.
	/// </summary>
	private void OnDeathComplete()
	{
		PlayerModel playerModel = player.model.GetComponent<PlayerModel>();
		playerModel.onDeathComplete -= OnDeathComplete;

    player.EnableRagdoll();
  }

  /// <summary>
  /// onApplyFireEffect handler added by BreathFire. It stops the breath, hides the saved particle
  /// object, then damages everything in the same three-times-attackRadius sphere that thunder uses.
  /// The radius and layer come from GameController's shared player, not from the local player
  /// field.
  /// </summary>
  private void OnApplyFireBreathEffect()
  {
    PlayerModel playerModel = player.model.GetComponent<PlayerModel>();
    playerModel.onApplyFireEffect -= OnApplyFireBreathEffect;

    player.StopFireBreath();

    particleObj.gameObject.SetActive(false);

    // Damage scales with stamina and the cast truncates the result: 10 damage with 3 stamina
    // points gives 30.
    int damageValue = (int)(fireBallDamageValue * Controller.GetStaminaPoints() * 1.0f);
    Collider[] hitColliders = Physics.OverlapSphere(
      GetComponent<Collider>().bounds.center,
      GameController.SharedController().player.attackRadius * 3, GameController.SharedController().player.onlineEnemyLayer.value
    );

    // Fire breath reports through the fireball callback, so listeners cannot tell the two apart.
    if (onApplyFireBallEffect != null)
    {
      onApplyFireBallEffect(hitColliders, damageValue);
    }

    // Started by name so that BreathFire can cancel it with StopCoroutine("GoToIdleForced"), which
    // only matches coroutines started by string.
    player.StartCoroutine("GoToIdleForced", 0.1f);
  }

  public void Move(Vector2 moveVector)
  {
    player.Move(moveVector);
  }

	/// <summary>
	/// Handler for the main camera's KTCamera.onCameraRotationComplete; it removes itself so that
	/// each subscription forwards exactly one completion to the player.
	/// </summary>
	public void CameraRotationComplete()
	{
    KTCamera KTCamera = Camera.main.GetComponent<KTCamera>();
    KTCamera.onCameraRotationComplete -= CameraRotationComplete;

		player.CameraRotationComplete();
	}
	
	/// <summary>
	/// Looks up the component only while the field is null, so repeated calls keep the first
	/// reference.
	/// </summary>
	public void CheckAndAssignReferences()
	{
		if(player == null)
		{
			player = GetComponent<KTPlayer>();
		}
	}
	
	/// <summary>
	/// Does nothing if the player is already dead, so repeated calls do not retrigger the animation
	/// or sounds. Otherwise it freezes the body in place, disables both colliders and records the
	/// death position.
	/// </summary>
	public void PlayerDeath()
	{
    Constants.PlayerState playerState = player.State;
		Animator anim = player.model.GetComponent<Animator>();
		
		if (playerState != Constants.PlayerState.kPlayerDead)
		{
			player.SetState(Constants.PlayerState.kPlayerDead, true);

			// Without a ragdoll switcher no handler is attached, and the body stays frozen in its
			// death pose.
			if (player.ragdollSwitcher)
			{
				PlayerModel playerModel = player.model.GetComponent<PlayerModel>();
				playerModel.onDeathComplete += OnDeathComplete;
			}
			
			anim.SetFloat("SpeedY",0);
			anim.SetFloat("SpeedX",0);
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			anim.SetTrigger("Dead");
      anim.SetBool("IsDead", true);
			player.StopRunningSound();
			player.IncreaseDrag();
			player.SetGroundedPos(false);

			if (player.canChangeModelPosOnDeath)
			{
				player.model.transform.localPosition = new Vector3(player.model.transform.localPosition.x, player.deathModelYPos, player.model.transform.localPosition.z);
			}

			player.PlayDeathSound();

			player.isDrinking = false;
      // Cancelling before the Invoke leaves exactly one SendBackFamilyMembers call pending, one
      // second after death.
      player.CancelInvoke("SendBackFamilyMembers");
      player.CancelInvoke("PlayRandomSound");
      player.Invoke("SendBackFamilyMembers", 1.0f);
      // Freezing every position axis and rotation, together with disabling the colliders below,
      // stops physics from moving the corpse. Respawn reverses both.
      player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionX;
			player.GetComponent<Collider>().enabled = false;
			player.model.GetComponent<Collider>().enabled = false;

      Controller.SetDeathPosition(player.transform.position);
		}
	}
	
	/// <summary>
	/// Allowed only when grounded and when the player is neither dead nor already jumping. It
	/// applies a 200 impulse upward and subscribes player.JumpComplete to the model's
	/// onJumpComplete.
	/// </summary>
	public void Jump()
	{	
		Constants.PlayerState playerState = player.State;
		bool isGrounded = false;

		Collider playerCollider = GetComponent<Collider>();
		Ray ray = new Ray(playerCollider.bounds.center, Vector3.down);

		RaycastHit hitColider = new RaycastHit();
		// The ray starts at the collider centre and is twice the half-height long; with extents.y
		// 1 it reaches 2 units down. Only terrainLayer hits tagged Terrain or Water count as
		// ground.
		if (Physics.Raycast(ray, out hitColider, playerCollider.bounds.extents.y * 2.0f, player.terrainLayer))
		{
			if (hitColider.transform.CompareTag("Terrain") || hitColider.transform.CompareTag("Water"))
			{
				isGrounded = true;
			}
		}

		Animator anim = player.model.GetComponent<Animator>();
		Rigidbody body = player.GetComponent<Rigidbody>();

		if (playerState != Constants.PlayerState.kPlayerDead && playerState != Constants.PlayerState.kPlayerJumping && isGrounded)
		{
			player.SetState(Constants.PlayerState.kPlayerJumping);
			anim.SetFloat("SpeedY", 0);
			anim.SetFloat("SpeedX", 0);
			anim.SetTrigger("Jump");
			body.AddForce(Vector3.up * 200, ForceMode.Impulse);
			player.PlayJumpSound();
			PlayerModel playerModel = player.model.GetComponent<PlayerModel>();
			playerModel.onJumpComplete += player.JumpComplete;
		}
	}
	
	/// <summary>
	/// Starts a melee attack and returns the colliders on onlineEnemyLayer within attackRadius of
	/// this collider's centre. A dead player gets an empty array.
	/// </summary>
	public Collider[] Attack()
	{
    Constants.PlayerState playerState = player.State;
    Animator anim = player.model.GetComponent<Animator>();
		Rigidbody body = player.GetComponent<Rigidbody>();

		if (playerState != Constants.PlayerState.kPlayerDead)
		{
			player.SetState(Constants.PlayerState.kPlayerAttacking);
			anim.SetFloat("SpeedY",0);
			anim.SetFloat("SpeedX",0);
      if (player.isSecondAttack)
      {
        anim.SetTrigger("Attack2");
      }
      else
      {
        anim.SetTrigger("Attack");
      }
      // Alternates animations: a call with the flag false plays Attack and sets it true, so the
      // next call plays Attack2.
      player.isSecondAttack = !player.isSecondAttack;
      Controller.SetPlayerAttackType();
      player.StopRunningSound();
			player.IncreaseDrag();
      player.SetAttackingPos();
			// Halves the current speed on each attack, so two quick attacks leave a quarter of it.
			body.velocity = body.velocity / 2;
			Collider[] hitColliders = Physics.OverlapSphere(
				this.GetComponent<Collider>().bounds.center,
        player.attackRadius, player.onlineEnemyLayer.value
			);
			
			player.PlayAttackSound();
			PlayerModel playerModel = player.model.GetComponent<PlayerModel>();
			playerModel.onCompleteAttackComplete += player.AttackComplete;

      return hitColliders;
		}

    // An empty array rather than null, so callers can loop over the result without a null check.
    return new Collider[] { };
	}

  public void MagicInvincible(int invincibleTime)
  {
    // Only the first renderer changes material, so other renderers keep their look. A cast while
    // invincible keeps the material saved before the first.
    if (!player.isInvincible)
    {
      player.normalMat = player.myRenderer[0].material;
    }

    player.isInvincible = true;
    // invincibleTime is in seconds. Earlier scheduled calls are not cancelled, so overlapping
    // casts each leave their own TurnOffInvincibility pending.
    player.Invoke("TurnOffInvincibility", invincibleTime);

    player.myRenderer[0].material = player.invincibilityMat;

    GameController.SharedController().soundManager.PlayInvincibilitySound();
  }

  /// <summary>
  /// Stores double damage (15 becomes 30) even when the player is dead. The hit itself happens
  /// later, in ApplyThunderEffect, when the model raises onThrow.
  /// </summary>
  public void MagicLightening(int damageValue)
  {
    Constants.PlayerState playerState = player.State;
    Animator anim = player.model.GetComponent<Animator>();
    Rigidbody body = player.GetComponent<Rigidbody>();
    lighteningDamageValue = damageValue * 2;

    if (playerState != Constants.PlayerState.kPlayerDead)
    {
      player.SetState(Constants.PlayerState.kPlayerAttacking);
      anim.SetFloat("SpeedY", 0);
      anim.SetFloat("SpeedX", 0);
      anim.SetTrigger("Attack");
      player.StopRunningSound();
      player.IncreaseDrag();
      player.SetAttackingPos();
      body.velocity = body.velocity / 2;
      PlayerModel playerModel = player.model.GetComponent<PlayerModel>();
      playerModel.onThrow += ApplyThunderEffect;
    }
  }

  /// <summary>
  /// Stores the damage unscaled; ReleaseBall throws the ball when the model raises onThrow.
  /// </summary>
  public void MagicFireBall(int damageValue)
  {
    Constants.PlayerState playerState = player.State;
    Animator anim = player.model.GetComponent<Animator>();
    Rigidbody body = player.GetComponent<Rigidbody>();
    fireBallDamageValue = damageValue;

    if (playerState != Constants.PlayerState.kPlayerDead)
    {
      anim.SetFloat("SpeedY", 0);
      anim.SetFloat("SpeedX", 0);
      anim.SetTrigger("Attack");
      Controller.SetPlayerAttackType();
      player.SetState(Constants.PlayerState.kPlayerAttacking);
      player.StopRunningSound();
      player.IncreaseDrag();
      player.SetAttackingPos();
      body.velocity = body.velocity / 2;
      PlayerModel playerModel = player.model.GetComponent<PlayerModel>();
      playerModel.onThrow += ReleaseBall;
    }
  }

  /// <summary>
  /// Stores the damage unscaled; ReleaseIceBall throws the ball when the model raises onThrow.
  /// </summary>
  public void MagicFrostBall(int damageValue)
  {
    Constants.PlayerState playerState = player.State;
    Animator anim = player.model.GetComponent<Animator>();
    Rigidbody body = player.GetComponent<Rigidbody>();
    frostBallDamageValue = damageValue;

    if (playerState != Constants.PlayerState.kPlayerDead)
    {
      anim.SetFloat("SpeedY", 0);
      anim.SetFloat("SpeedX", 0);
      anim.SetTrigger("Attack");
      Controller.SetPlayerAttackType();
      player.SetState(Constants.PlayerState.kPlayerAttacking);
      player.StopRunningSound();
      player.IncreaseDrag();
      player.SetAttackingPos();
      body.velocity = body.velocity / 2;
      PlayerModel playerModel = player.model.GetComponent<PlayerModel>();
      playerModel.onThrow += ReleaseIceBall;
    }
  }

  /// <summary>
  /// Applies at once, with no state check and no animation.
  /// </summary>
  public void MagicHealth()
  {
    GameController.SharedController().RefillEnergy();
    GameController.SharedController().soundManager.PlayHealthRefillSound();
  }

  /// <summary>
  /// Quadruples the damage (5 becomes 20) into the field that plasma and super also use;
  /// ReleasePoison applies it when the model raises onThrow.
  /// </summary>
  public void MagicPoison(int damageValue)
  {
    Constants.PlayerState playerState = player.State;
    Animator anim = player.model.GetComponent<Animator>();
    Rigidbody body = player.GetComponent<Rigidbody>();
    newMagicDamageValue = damageValue * 4;
    
    if (playerState != Constants.PlayerState.kPlayerDead)
    {
      anim.SetFloat("SpeedY", 0);
      anim.SetFloat("SpeedX", 0);
      anim.SetTrigger("Attack");
      Controller.SetPlayerAttackType();
      player.SetState(Constants.PlayerState.kPlayerAttacking);
      player.StopRunningSound();
      player.IncreaseDrag();
      player.SetAttackingPos();
      body.velocity = body.velocity / 2;
      PlayerModel playerModel = player.model.GetComponent<PlayerModel>();
      playerModel.onThrow += ReleasePoison;
    }
  }

  /// <summary>
  /// onThrow handler for poison. It replays the launch effect at the throw hand and spawns one
  /// projectile at the face, aimed along the player's facing. Each collider the projectile reports
  /// gets the value newMagicDamageValue holds at hit time, so a later cast can change it.
  /// </summary>
  private void ReleasePoison()
  {
    PlayerModel playerModel = player.model.GetComponent<PlayerModel>();
    playerModel.onThrow -= ReleasePoison;

    EffectsHandler effectsHandler = this.gameObject.GetComponentInChildren<EffectsHandler>();
    // Turning the effect off and on again restarts it after it is moved to the hand.
    effectsHandler.poisonLaunchEffect.SetActive(false);
    effectsHandler.poisonLaunchEffect.transform.parent = player.throwHandTransform;
    effectsHandler.poisonLaunchEffect.transform.localPosition = new Vector3(0, 0, 0);
    effectsHandler.poisonLaunchEffect.transform.localEulerAngles = new Vector3(0, 180, 0);
    effectsHandler.poisonLaunchEffect.SetActive(true);

    ShootParticleEffect poisonEffect = Instantiate<ShootParticleEffect>(player.poisonEffectPrefab, player.faceTransform.position, Quaternion.identity);
    poisonEffect.effectChildTransform.rotation = player.transform.rotation;

    poisonEffect.Init(player.transform, (hitCollider) =>
    {
      if (onApplyPoisonMagicEffect != null)
      {
        onApplyPoisonMagicEffect.Invoke(hitCollider, newMagicDamageValue);
      }
    });

    StartCoroutine(player.GoToIdle(0.001f, true));
  }

  /// <summary>
  /// Doubles the damage (10 becomes 20) into the shared newMagicDamageValue; ReleasePlasma applies
  /// it when the model raises onThrow.
  /// </summary>
  public void MagicPlasma(int damageValue)
  {
    Constants.PlayerState playerState = player.State;
    Animator anim = player.model.GetComponent<Animator>();
    Rigidbody body = player.GetComponent<Rigidbody>();
    newMagicDamageValue = damageValue * 2;

    if (playerState != Constants.PlayerState.kPlayerDead)
    {
      anim.SetFloat("SpeedY", 0);
      anim.SetFloat("SpeedX", 0);
      anim.SetTrigger("Attack");
      Controller.SetPlayerAttackType();
      player.SetState(Constants.PlayerState.kPlayerAttacking);
      player.StopRunningSound();
      player.IncreaseDrag();
      player.SetAttackingPos();
      body.velocity = body.velocity / 2;
      PlayerModel playerModel = player.model.GetComponent<PlayerModel>();
      playerModel.onThrow += ReleasePlasma;
    }
  }

  /// <summary>
  /// Same flow as ReleasePoison, but with the plasma launch effect, plasmaEffectPrefab and
  /// onApplyPlasmaMagicEffect.
  /// </summary>
  private void ReleasePlasma()
  {
    PlayerModel playerModel = player.model.GetComponent<PlayerModel>();
    playerModel.onThrow -= ReleasePlasma;

    EffectsHandler effectsHandler = this.gameObject.GetComponentInChildren<EffectsHandler>();
    effectsHandler.plasmaLaunchEffect.SetActive(false);
    effectsHandler.plasmaLaunchEffect.transform.parent = player.throwHandTransform;
    effectsHandler.plasmaLaunchEffect.transform.localPosition = new Vector3(0, 0, 0);
    effectsHandler.plasmaLaunchEffect.transform.localEulerAngles = new Vector3(0, 180, 0);
    effectsHandler.plasmaLaunchEffect.SetActive(true);

    ShootParticleEffect plasmaEffect = Instantiate<ShootParticleEffect>(player.plasmaEffectPrefab, player.faceTransform.position, Quaternion.identity);
    plasmaEffect.effectChildTransform.rotation = player.transform.rotation;

    plasmaEffect.Init(player.transform, (hitCollider) =>
    {
      if (onApplyPlasmaMagicEffect != null)
      {
        onApplyPlasmaMagicEffect.Invoke(hitCollider, newMagicDamageValue);
      }
    });

    StartCoroutine(player.GoToIdle(0.001f, true));
  }

  /// <summary>
  /// Multiplies the damage by six (10 becomes 60) into the shared newMagicDamageValue; ReleaseSuper
  /// applies it when the model raises onThrow.
  /// </summary>
  public void MagicSuper(int damageValue)
  {
    Constants.PlayerState playerState = player.State;
    Animator anim = player.model.GetComponent<Animator>();
    Rigidbody body = player.GetComponent<Rigidbody>();
    newMagicDamageValue = damageValue * 6;

    if (playerState != Constants.PlayerState.kPlayerDead)
    {
      anim.SetFloat("SpeedY", 0);
      anim.SetFloat("SpeedX", 0);
      anim.SetTrigger("Attack");
      Controller.SetPlayerAttackType();
      player.SetState(Constants.PlayerState.kPlayerAttacking);
      player.StopRunningSound();
      player.IncreaseDrag();
      player.SetAttackingPos();
      body.velocity = body.velocity / 2;
      PlayerModel playerModel = player.model.GetComponent<PlayerModel>();
      playerModel.onThrow += ReleaseSuper;
    }
  }

  /// <summary>
  /// Reuses the poison launch effect and the poison prefab, but fires three projectiles that report
  /// through onApplySuperMagicEffect.
  /// </summary>
  private void ReleaseSuper()
  {
    PlayerModel playerModel = player.model.GetComponent<PlayerModel>();
    playerModel.onThrow -= ReleaseSuper;

    EffectsHandler effectsHandler = this.gameObject.GetComponentInChildren<EffectsHandler>();
    effectsHandler.poisonLaunchEffect.SetActive(false);
    effectsHandler.poisonLaunchEffect.transform.parent = player.throwHandTransform;
    effectsHandler.poisonLaunchEffect.transform.localPosition = new Vector3(0, 0, 0);
    effectsHandler.poisonLaunchEffect.transform.localEulerAngles = new Vector3(0, 180, 0);
    effectsHandler.poisonLaunchEffect.SetActive(true);

    float[] angles = new float[]{ 0f, -15f, 15f };
    for (int index = 0; index < 3; index++)
    {
      ShootParticleEffect poisonEffect = Instantiate<ShootParticleEffect>(player.poisonEffectPrefab, player.faceTransform.position, Quaternion.identity);
      // The child's rotation is set while its parent still has identity rotation. Turning the
      // parent afterwards therefore adds the spread of 0, -15 or +15 degrees of yaw on top of the
      // player's facing.
      poisonEffect.effectChildTransform.rotation = player.transform.rotation;

      poisonEffect.transform.eulerAngles = new Vector3(0, angles[index], 0);

      poisonEffect.Init(player.transform, (hitCollider) =>
      {
        if (onApplySuperMagicEffect != null)
        {
          onApplySuperMagicEffect.Invoke(hitCollider, newMagicDamageValue);
        }
      });
    }

    StartCoroutine(player.GoToIdle(0.001f, true));
  }

	/// <summary>
	/// Ignored while already drinking. The Eat animation, the grounded pose and the sound play only
	/// when the player is idle, but the drinking flag and the water's StartDrink apply in any
	/// state.
	/// </summary>
	public void StartDrink(bool playEatSound)
	{
		Animator anim = player.model.GetComponent<Animator>();
		
		if (player.isDrinking)
		{
			return;
		}
		
		player.isDrinking = true;
		
		if (player.State == Constants.PlayerState.kPlayerIdle)
		{
			anim.SetTrigger("Eat");
			
			// Equivalent to "not a cub that uses the swim pose", so only such cubs keep their
			// current pose.
			if (!player.IsCub || (player.IsCub && !player.changeSwimPosForCub))
			{
				player.SetGroundedPos(true);
			}
			
			if (playEatSound)
			{
				player.PlayEatSource();
			}
		}
		
		if (player.water)
		{
			player.water.StartDrink();
		}
	}
	
	/// <summary>
	/// Mirrors StartDrink: ignored unless drinking. When idle and on water it lifts the pose, and
	/// it sets IsInWater only for players that can swim.
	/// </summary>
	public void EndDrink()
	{
		Animator anim = player.model.GetComponent<Animator>();
		
		if (!player.isDrinking)
		{
			return;
		}
		
		player.isDrinking = false;
		player.StopEatSource();
		
		if (player.State == Constants.PlayerState.kPlayerIdle)
		{
			anim.SetTrigger("Idle");
			
			if (player.isOnWater)
			{
				player.SetGroundedPos(false);
				
				if (player.canSwim)
				{
					anim.SetBool("IsInWater", true);
				}
			}
		}
		
		if (player.water)
		{
			player.water.EndDrink();
		}
	}

  /// <summary>
  /// Looks up the EffectsHandler among the children on every call instead of caching it.
  /// </summary>
  public void StartFeetSmoke()
  {
    EffectsHandler effectsHandler = this.gameObject.GetComponentInChildren<EffectsHandler>();
    effectsHandler.smokeEffect.gameObject.SetActive(true);
  }

  public void EndFeetSmoke()
  {
    EffectsHandler effectsHandler = this.gameObject.GetComponentInChildren<EffectsHandler>();
    effectsHandler.smokeEffect.gameObject.SetActive(false);
  }

  /// <summary>
  /// Blocked when dead or already breathing fire. It saves the particle object and the damage for
  /// OnApplyFireBreathEffect, which runs when the model raises onApplyFireEffect.
  /// </summary>
  public void BreathFire(GameObject particleObj, int damageValue)
  {
    Constants.PlayerState playerState = player.State;
    Animator anim = player.model.GetComponent<Animator>();
    Rigidbody body = player.GetComponent<Rigidbody>();
    
    if (playerState != Constants.PlayerState.kPlayerDead && playerState != Constants.PlayerState.kBreathFire)
    {
      player.SetState(Constants.PlayerState.kBreathFire);

      anim.SetTrigger("BreathFire");

      // Cancels a delayed forced idle left by the previous breath so that it cannot cut this
      // breath short.
      player.StopCoroutine("GoToIdleForced");

      player.StopRunningSound();
      player.IncreaseDrag();
      player.SetAttackingPos();
      body.velocity = body.velocity / 2;

      particleObj.SetActive(true);
      player.PlayFireSource();
      fireBallDamageValue = damageValue;
      this.particleObj = particleObj;

      PlayerModel playerModel = player.model.GetComponent<PlayerModel>();
      playerModel.onApplyFireEffect += OnApplyFireBreathEffect;
    }
  }

  /// <summary>
  /// Needs canHighFly and no flight already in progress. Locally the player must be running or
  /// attacking; a networked call only requires the player not to be dead.
  /// </summary>
  public void StartHighFly(bool isNetworked = false)
  {
    Constants.PlayerState playerState = player.State;
    Animator anim = player.model.GetComponent<Animator>();
    Rigidbody body = player.GetComponent<Rigidbody>();

    if (player.canHighFly && !player.isHighFlying)
    {
      if (playerState == Constants.PlayerState.kPlayerRunning
          || playerState == Constants.PlayerState.kPlayerAttacking
          || (isNetworked && playerState != Constants.PlayerState.kPlayerDead))
      {
		    if (!player.isInAir)
		    {
			    // The target height is set only when starting from the ground: a local y of 1 with
			    // highFlyingYAddPos 4 gives 5. Starting mid-air keeps the previous value.
			    player.highFlyingYPos = player.transform.localPosition.y + player.highFlyingYAddPos;
		    }

		    // Freezing the Y position holds the current height against gravity for as long as the
		    // flight lasts.
		    body.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
		    player.isHighFlying = true;

		    player.isInAir = true;

		    anim.SetBool("IsInAir", true);
	    }
    }
  }

  /// <summary>
  /// Releases the Y freeze but keeps rotation frozen. isInAir stays true, so the in-air running
  /// sound plays while the body falls.
  /// </summary>
  public void EndHighFly()
  {
    Rigidbody body = player.GetComponent<Rigidbody>();

    if (player.canHighFly && player.isHighFlying)
    {
      body.constraints = RigidbodyConstraints.FreezeRotation;

      player.isHighFlying = false;

      if (player.isInAir)
      {
        player.PlayRunningSound(RunningSoundType.kRunningInAir);
      }
    }
  }

  /// <summary>
  /// Reverses PlayerDeath: it clears IsDead, turns the ragdoll off, makes the body non-kinematic,
  /// re-enables the colliders and the animator, resets the model to its grounded height, and
  /// unfreezes position before going to idle.
  /// </summary>
  public void Respawn()
  {
    Animator anim = player.model.GetComponent<Animator>();
    anim.SetBool("IsDead", false);
    anim.SetTrigger("Idle");
    
    if (player.ragdollSwitcher)
    {
      player.ragdollSwitcher.EnableRagdoll(false);
    }

    player.GetComponent<Rigidbody>().isKinematic = false;
    player.GetComponent<CapsuleCollider>().enabled = true;
    player.model.GetComponent<Animator>().enabled = true;

    player.IncreaseDrag();
    player.SetGroundedPos(false);

    player.model.transform.localPosition = new Vector3(player.model.transform.localPosition.x, player.groundedModelYPos, player.model.transform.localPosition.z);

    player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
    player.GetComponent<Collider>().enabled = true;
    player.model.GetComponent<Collider>().enabled = true;

    StartCoroutine(player.GoToIdle(0.001f));
  }
}
