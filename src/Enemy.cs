/*
 * Runs one enemy in a Unity scene, with the private `state` field choosing what happens each
 * frame. Update eases the model's height and tilts the body onto slopes, while FixedUpdate,
 * through DoPhysics, steers and sets rigidbody velocity. Most decisions go to subscribers of
 * events such as onProvoked, onAttack, onApplyDamage and onRemove, which this class only raises.
 * Reset prepares a pooled instance and must precede Init, because Init uses the myTransform and
 * myRigidbody that Reset assigns; Start runs them in that order. Die moves the enemy to the dead
 * state, swaps its layer and tag, and triggers rewards and effects.
 */
using UnityEngine;
using static Constants;
using System.Collections;
using System.Collections.Generic;
using EnergyBarToolkit;

public class Enemy : MonoBehaviour
{
    /// <summary>
    /// Base health. Reset scales it once and copies it into health, and Init uses it as the energy
    /// bar maximum.
    /// </summary>
    public int maxHealth = 80;
    /// <summary>
    /// Passed unchanged to Controller.UpdateCurrency and GameController.UpdateData in UpdateStats.
    /// </summary>
    public int rewardValue = 60;
    /// <summary>
    /// Scales the upward line-cast offset for small enemies. With bounds extents.y 2 and multiplier
    /// 1, the cast starts 1 unit above the collider centre.
    /// </summary>
    public int smallColliderMultiplier = 1;
    /// <summary>
    /// Target local Y of the model while flying. SetFlyingModelPos(true) halves it, so 1 becomes
    /// 0.5.
    /// </summary>
    public float flyingModelYPos = 1;
    /// <summary>
    /// Resolved with LayerMask.NameToLayer when Die runs. The original layer name is used again by
    /// Reset and Init.
    /// </summary>
    public string deadEnemyLayerName = "EnemyDead";
    public string originalEnemyLayerName="Enemy";

    /// <summary>
    /// The bool result is passed straight back by ApplyDamage, which returns false when nothing is
    /// subscribed.
    /// </summary>
    public delegate bool ApplyDamageDelegate(int damageValue,int playerId);
    public event ApplyDamageDelegate onApplyDamage;
    /// <summary>
    /// Raised only through Provoked, and only while the enemy is not dead. The bool carries the
    /// isForced flag.
    /// </summary>
    public System.Action<KTPlayer, bool> onProvoked;
    public System.Action onAttack;
    public System.Action onEndAttack;
    public System.Action onBecomeSafe;
    /// <summary>
    /// Receives the isEaten flag given to Remove.
    /// </summary>
    public System.Action<bool> onRemove;
    /// <summary>
    /// Raised by RemoveForcedAfterDelay, which Die schedules 2 seconds after a drowning death.
    /// </summary>
    public System.Action onRemovedForced;
    public System.Action<Enemy> onRemoveFromScene;
    /// <summary>
    /// Raised only by a Die(true) call, after the reward and boss handling has run.
    /// </summary>
    public System.Action<Enemy> onDeath;

    public GameObject model;

    /// <summary>
    /// End point of the CheckInFront line cast. Reset moves its Y to the cast's start height.
    /// </summary>
    public Transform lineCastEnd;

    public Constants.EnemyType type;

    public Constants.ExtraType extra;

    public EnergyBar energyBar;

    public GameObject bloodEffect;

    public GameObject dieEffect;
    public LayerMask linecastTargetLayer;
    public bool canAttack;
    public bool isSmall;
    /// <summary>
    /// Such enemies set themselves up in Start and register with the enemy generator. They are
    /// never removed by distance, and when the player leaves they stop being looked at instead of
    /// becoming safe.
    /// </summary>
    public bool isColliderTriggerEnemy;
    /// <summary>
    /// Lets a collider-trigger enemy be provoked. It also keeps EnableComponents from toggling the
    /// BoxCollider.
    /// </summary>
    public bool canColliderTriggerEnemyBeAttacked=false;
    public bool canFly = false;
    public bool canDrown = false;
    public bool onWaterOnly = false;
    public bool attackInAir = false;
    /// <summary>
    /// Start kills such an enemy with Die(true) right after Init. The flag also suppresses the
    /// death sound and the energy refill inside Die.
    /// </summary>
    public bool isDeadAtStart;
    public bool canChangeModelPosOnDeath;
    public bool canChangeModelPosOnAttack;

    [HideInInspector]
    public bool isAmbushEnemy=false;
    private Constants.EnemyState state;
    [HideInInspector]
    public int health;
    /// <summary>
    /// Each hit in DecreasePlayerHealth deals half of this value. Init raises it by half once per
    /// instance.
    /// </summary>
    public int damageValue;
    private bool isSafe;
    /// <summary>
    /// Set by Stop and cleared only by Reset. While true, DoPhysics brakes instead of moving, and
    /// DecreasePlayerHealth does not re-provoke.
    /// </summary>
    private bool shouldStop;
    [HideInInspector]
    public bool isOnWater;
    /// <summary>
    /// Not cleared by Reset or Init, so the boss text shows at most once for the lifetime of this
    /// component.
    /// </summary>
    private bool hasShownBossNotification;
    [HideInInspector]
    public bool isControllable = true;
    public int speed;
    [HideInInspector]
    public bool isEaten;
    [HideInInspector]
    public bool isBeginAttackSoundPlayed;
    private Rigidbody myRigidbody;
    private Transform myTransform;
    [HideInInspector]
    public Transform playerTransform;
    [HideInInspector]
    public Vector3 targetDir;
    /// <summary>
    /// Update lerps the model's local Y toward this value.
    /// </summary>
    private float targetModelYPos;
    /// <summary>
    /// Assigned only by SetupRenderers, in offline mode, from the first child Renderer.
    /// </summary>
    private Renderer enemyRenderer;
    [HideInInspector]
    public FamilyMember playerMate;

    [HideInInspector]
    public Animator myAnimator;

    private bl_MiniMapItem mapItem;
    private AudioSource deathSource;
    private AudioSource attackSource;
    public int instructionNumber;

    /// <summary>
    /// These flags make the health and damage scaling one-time per component, even though Reset and
    /// Init run on every pool reuse.
    /// </summary>
    private bool isMaxHealthAdjusted = false;
    private bool isDamageValueAdjusted = false;

    public float normalModelYPos;
    public float deathModelYPos;
    public float attackModelYPos;

    public GameObject graphicPrefab;
    public Sprite icon;
    public AudioClip attackClip;
    public AudioClip deathClip;
    public AudioClip attackBeginClip;

    public RagdollSwitcher ragdollSwitcher;

    public bool enableRagdoll;

    /// <summary>
    /// Multiplies the current animator state length to get the ragdoll delay. A 1.2 s state and a
    /// multiplier of 1 give 1.2 s.
    /// </summary>
    public float ragdollEnableDelayMultiplier = 1f;

    /// <summary>
    /// Added to the ground hit point's Y when Init places the enemy.
    /// </summary>
    public float placementYPosAdd;

    public bool IsSafe
    {
        get
        {
            return isSafe;
        }
        set
        {
            isSafe = value;
        }
    }

    public Constants.EnemyType Type
    {
        get
        {
            return type;
        }
    }

    public Constants.EnemyState State
    {
        get
        {
            return state;
        }
        set
        {
            state = value;
        }
    }

    public bool IsVisible
    {
        get
        {
            return enemyRenderer.isVisible;
        }
    }

    /// <summary>
    /// True for zero and for any negative health.
    /// </summary>
    public bool IsHealthZero
    {
        get
        {
            if (health <= 0)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Only collider-trigger enemies set themselves up here. Other enemies rely on Reset and Init
    /// being called from outside.
    /// </summary>
    void Start()
    {
        if (isColliderTriggerEnemy)
        {
            this.Reset();
            this.Init();
            GameController.SharedController().enemyGenerator.AddEnemy(this);
            if (isDeadAtStart)
            {
                Die(true);
            }
        }
    }

    void OnDisable()
    {
        if (isColliderTriggerEnemy)
        {
            HideMiniMapItem();
        }
    }

    /// <summary>
    /// Cancels pending Invoke calls, such as the repeating CheckForRemoval and any delayed ragdoll
    /// or forced removal.
    /// </summary>
    void OnDestroy()
    {
        CancelInvoke();
    }

    #region Collision
    void OnCollisionEnter(Collision other)
    {
        //Town... bounds...
        if (other.gameObject.CompareTag("BoundaryCollider"))
        {
            // Touching the map boundary is a silent death followed by a removal notice with
            // isEaten false, so no rewards run.
            Die(false);
            Remove(false);
        }
        else if (other.gameObject.CompareTag("Water"))
        {
            isOnWater = true;

            // The Swim trigger is set only when the current state is not already Swim, so staying
            // in contact does not restart the animation.
            if (myAnimator.ContainsParam("Swim") && state==Constants.EnemyState.kEnemyRunning)
            {
                if (!myAnimator.GetCurrentAnimatorStateInfo(0).IsName("Swim"))
                {
                    myAnimator.SetTrigger("Swim");
                }
            }

            // A dead flyer that lands in water or on terrain is frozen completely, so it stays
            // where it fell.
            if (canFly && state==Constants.EnemyState.kEnemyDead)
            {
                FreezeAllConstraints();
            }
        }
        else if(canFly && other.gameObject.CompareTag("Terrain") && state == Constants.EnemyState.kEnemyDead)
        {
            FreezeAllConstraints();
        }
    }

    void OnCollisionExit(Collision other)
    {
        if (other.gameObject.CompareTag("Water"))
        {
            // An onWaterOnly enemy that leaves water turns back. DoPhysics slerps it toward the
            // reversed facing until the two directions are within 0.1, then it runs again. The
            // state check stops a second exit from changing the turn target.
            if (onWaterOnly && state!=Constants.EnemyState.kEnemeyChangingForcedDirection)
            {
                targetForcedDir = myTransform.forward * -1f;
                state = Constants.EnemyState.kEnemeyChangingForcedDirection;
            }
            isOnWater = false;

            if (myAnimator.ContainsParam("Swim") && state == Constants.EnemyState.kEnemyRunning)
            {
                if (!myAnimator.GetCurrentAnimatorStateInfo(0).IsName("Run"))
                {
                    myAnimator.SetTrigger("Run");
                }
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        //No Enemy Zone for enemies when player leaving OR Follow to the 'Town' as it's only 1 enemy...
        if (other.gameObject.CompareTag("EnemyGeneratorTrigger"))
        {
            if (!isColliderTriggerEnemy)
            {
                BecomeSafe();
            }
            else
            {
                this.StopLooking();
            }
        }//Details are now on collider trigger as it's hard to keep track of same tags due to regular attacks...
        else if (other.CompareTag("AttackCheckCollider"))
        {
            // The player's attack collider is recognised by its parent sitting exactly at the
            // player's position. With no player known, any attack collider that leaves ends the
            // attack.
            if (playerTransform != null)
            {
                if (other.transform.parent.position == playerTransform.position)
                {
                    this.EndAttack();
                }
            }
            else
            {
                this.EndAttack();
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        // The attack check runs on every physics step during overlap, but only while attacking or
        // running. CheckForNearbyPlayers runs in every state.
        if (state == Constants.EnemyState.kEnemyAttacking || state == Constants.EnemyState.kEnemyRunning)
        {
            if (canAttack && other.CompareTag("AttackCheckCollider") && playerTransform!=null && other.transform.parent.position==playerTransform.position)
            {
                this.CheckForAttack();
            }
        }
        CheckForNearbyPlayers(other);
    }
    #endregion
    
    void Update()
    {
        if (state == Constants.EnemyState.kEnemyRunning || state == Constants.EnemyState.kEnemyChangingDirection || state == Constants.EnemyState.kEnemyAttacking ||state==Constants.EnemyState.kEnemyRunAway)
        {
            if (isControllable)
            {
                if (canFly && model != null)
                {
                    // Lerping by deltaTime * 2 closes a fixed fraction of the gap each frame,
                    // about 3.3% at 60 fps, so the motion slows as it nears the target.
                    model.transform.localPosition = Vector3.Lerp(model.transform.localPosition, new Vector3(model.transform.localPosition.x, targetModelYPos, model.transform.localPosition.z), Time.deltaTime * 2f);
                }

                // Slope alignment is skipped while attacking and whenever the game controller
                // reports that interaction is not allowed.
                if (state != Constants.EnemyState.kEnemyAttacking)
                {
                    if (GameController.SharedController().CanInteract)
                    {
                        RotateOnSlope();
                    }
                }
            }
        }
        else if(state==Constants.EnemyState.kEnemyDead)
        {
            // Dead flyers and models with a death height keep easing toward the Y chosen by
            // SetGroundedModelPos(true).
            if((canFly || canChangeModelPosOnDeath) && model!=null)
            {
                model.transform.localPosition = Vector3.Lerp(model.transform.localPosition, new Vector3(model.transform.localPosition.x, targetModelYPos, model.transform.localPosition.z), Time.deltaTime * 2f);
            }
        }
    }

    void FixedUpdate()
    {
        DoPhysics();
    }

    /// <summary>
    /// The generator trigger carries a SmoothFollow whose target holds the KTPlayer. Any non-mate
    /// enemy near a living player loses IsSafe, even when it is not provoked. Provoking also needs
    /// CanProvoke and the player's camera rotation to be complete.
    /// </summary>
    void CheckForNearbyPlayers(Collider other)
    {
        if (other.gameObject.CompareTag("EnemyGeneratorTrigger"))
        {
            KTPlayer nearbyPlayer = other.gameObject.GetComponent<SmoothFollow>().target.GetComponent<KTPlayer>();
            if (nearbyPlayer.State != Constants.PlayerState.kPlayerDead)
            {
                if (extra != Constants.ExtraType.kExtraMate)
                {
                    if (CanProvoke())
                    {
                        if (nearbyPlayer.IsCameraRotationComplete)
                        {
                            this.Provoked(nearbyPlayer);
                            GameController.SharedController().player.CheckForEnablingCallButton();
                        }
                    }
                    IsSafe = false;
                }
            }
        }
    }

    public void SetFlyingModelPos(bool halfFlying=false)
    {
        // Does nothing unless the enemy can fly and has a model.
        if(canFly)
        if(model!=null)
        {
            if(halfFlying)
            {
                targetModelYPos = flyingModelYPos / 2f;
            }
            else
            {
                targetModelYPos = flyingModelYPos;
            }
        }
    }

    /// <summary>
    /// The branches are checked in order: canFly, then canChangeModelPosOnDeath, then
    /// canChangeModelPosOnAttack. isDeath matters only in the first two and isAttacking only in the
    /// third. With none of the flags set, the target is left unchanged.
    /// </summary>
    public void SetGroundedModelPos(bool isDeath=false,bool isAttacking=false)
    {
        if (model != null)
        {
            if (canFly)
            {
                if(isDeath)
                {
                    targetModelYPos = deathModelYPos;
                }
                else
                {
                    targetModelYPos=normalModelYPos;
                }
            }
            else if(canChangeModelPosOnDeath)
            {
                if(isDeath)
                {
                    targetModelYPos = deathModelYPos;
                }
                else
                {
                    targetModelYPos = normalModelYPos;
                }
            }
            else if (canChangeModelPosOnAttack)
            {
                if (isAttacking)
                {
                    targetModelYPos = attackModelYPos;
                }
                else
                {
                    targetModelYPos=normalModelYPos;
                }
            }
        }
    }

    #region Attack Section
    void CheckForAttack()
    {
        if (onAttack != null)
        {
            onAttack();
        }
    }

    void EndAttack()
    {
        if (onEndAttack != null)
        {
            onEndAttack();
        }
    }
    #endregion

    /// <summary>
    /// Shows the parent's attack notification if the parent has one. A boss also plays its sound,
    /// with the text notice limited by hasShownBossNotification.
    /// </summary>
    public void ShowBossNotification()
    {
        //For Enemy Invasion stuff...
        if (transform.parent && transform.parent.GetComponent<EnemyAttackNotification>())
        {
            transform.parent.GetComponent<EnemyAttackNotification>().ShowNotification();
        }

        if (GetComponent<EnemyBoss>())
        {
            //Will be played on TOP of bite sound effect
            GetComponent<EnemyBoss>().PlayBossSound();
            if (!hasShownBossNotification)
            {
                GameController.SharedController().ShowAchNotification("老板在追你！", 16);
                hasShownBossNotification = true;
            }
        }
        else if(GetComponent<EnemyClanBoss>())
        {
            GetComponent<EnemyClanBoss>().PlayBossSound();
        }
    }

    /// <summary>
    /// Only enemies aimed at the player, not at a mate, affect the player's look-at.
    /// </summary>
    public void StopLooking()
    {
        if (playerMate == null)
        {
            if (playerTransform != null)
            {
                playerTransform.GetComponent<KTPlayer>().StopLookAt(gameObject.GetComponent<Enemy>());
            }
        }
    }

    public void CheckForPlayerRotation()
    {
        if (playerMate == null)
        {
            if (playerTransform != null)
            {
                KTPlayer player = playerTransform.GetComponent<KTPlayer>();
                player.MakeLookAt(gameObject.GetComponent<Enemy>());
            }
        }
    }

    #region Collision Attack Section
    /// <summary>
    /// Handles three cases: the player is the target, a mate is the target, or neither is known.
    /// While attacking a target that can be hit, it deals damageValue / 2 in integer division, so
    /// 15 gives 7. A target that cannot be hit makes the enemy safe; otherwise, unless stopped, the
    /// enemy is provoked again as forced.
    /// </summary>
    public void DecreasePlayerHealth()
    {
        if (playerMate == null && playerTransform != null && state != Constants.EnemyState.kEnemyDead)
        {
            KTPlayer player = playerTransform.GetComponent<KTPlayer>();
            if (state == Constants.EnemyState.kEnemyAttacking && player.CanTakeDamage() == true)
            {
                // Networked players are damaged through their NetworkCharacter. The call passes
                // this enemy's NetworkEnemy view id, so that component must be present in that
                // case.
                if (player.GetComponent<NetworkCharacter>())
                {
                    player.GetComponent<NetworkCharacter>().AttackPlayer(player.GetComponent<NetworkCharacter>().photonView, damageValue/2, GetComponent<NetworkEnemy>().photonView.viewID);
                }
                else
                {
                    player.ApplyDamage(damageValue / 2, false,true);
                }

                CheckForPlayerRotation();
            }
            else if (player.CanTakeDamage() == false)
            {
                this.BecomeSafe();
            }
            else if (shouldStop == false)
            {
                this.Provoked(playerTransform.GetComponent<KTPlayer>(), true);
            }
        }
        else if (playerMate != null && state != Constants.EnemyState.kEnemyDead)
        {
            if (state == Constants.EnemyState.kEnemyAttacking && playerMate.CanBeAttacked() == true)
            {
                playerMate.ApplyDamage();
                CheckForPlayerRotation();
            }
            else if (playerMate.CanBeAttacked() == false)
            {
                this.BecomeSafe();
            }
            else if (shouldStop == false)
            {
                if (playerTransform != null)
                {
                    this.Provoked(playerTransform.GetComponent<KTPlayer>(), true);
                }
            }
        }
        else if (state != Constants.EnemyState.kEnemyDead)
        {
            if (playerMate == null && playerTransform == null)
            {
                this.BecomeSafe();
            }
        }
    }
    #endregion

    #region Movement Logic Section
    
    /// <summary>
    /// Small enemies cast from half an extent above the collider centre, times the multiplier, and
    /// others from half an extent below. Hitting a player, an enemy or terrain other than itself
    /// turns the enemy about Y at 1000 degrees per second. A clear line returns it from changing
    /// direction to running.
    /// </summary>
    void CheckInFront()
    {
        float h = 0;

        if (isSmall)
        {
            h = GetComponent<Collider>().bounds.extents.y / 2f * smallColliderMultiplier;
        }
        else
        {
            h = (-GetComponent<Collider>().bounds.extents.y) / 2f;
        }

        RaycastHit hit;
        if (Physics.Linecast(new Vector3(GetComponent<Collider>().bounds.center.x, GetComponent<Collider>().bounds.center.y + h, GetComponent<Collider>().bounds.center.z), lineCastEnd.position, out hit))
        {
            if (hit.transform.CompareTag("Player") || hit.transform.GetComponent<Enemy>() || hit.transform.CompareTag("Terrain"))
            {
                if (hit.transform.gameObject != gameObject)
                {
                    if (state != Constants.EnemyState.kEnemyChangingDirection)
                    {
                        state = Constants.EnemyState.kEnemyChangingDirection;
                    }
                    myTransform.Rotate(Vector3.up * Time.deltaTime * 1000);
                }
            }
        }
        else if (state == Constants.EnemyState.kEnemyChangingDirection)
        {
            state = Constants.EnemyState.kEnemyRunning;
        }
    }

    /// <summary>
    /// Only enemies aimed at the player are checked. The distance is measured each time and is not
    /// stored.
    /// </summary>
    void CheckForRemoval()
    {
        float dist = 0f;
        if (playerMate == null)
        {
            if (playerTransform != null)
            {
                dist = Vector3.Distance(myTransform.position, playerTransform.position);

                if(!isColliderTriggerEnemy && dist>300f && state != Constants.EnemyState.kEnemyDead)
                {
                    Die(false);
                }
            }
        }
    }
    
    /// <summary>
    /// A negative local X means the target lies to the left of the facing. With no target, the zero
    /// vector gives false.
    /// </summary>
    bool isPlayerOnLeft()
    {
        Vector3 targetDestination = Vector3.zero;
        if (playerMate == null)
        {
            if (playerTransform != null)
            {
                targetDestination = myTransform.InverseTransformPoint(playerTransform.position);
            }
        }
        else if (playerMate != null)
        {
            targetDestination = myTransform.InverseTransformPoint(playerMate.transform.position);
        }

        if (targetDestination.x < 0f)
        {
            return true;
        }
        return false;
    }

    public void CalculateInitialDirection(Transform targetTransform)
    {
        // Attackers keep their own facing, while others take the given transform's forward.
        if (canAttack)
        {
            targetDir = myTransform.forward;
        }
        else
        {
            targetDir = targetTransform.forward;
        }
    }

    /// <summary>
    /// moveDir points from the target to this enemy, and only its vertical part is tested. When its
    /// magnitude exceeds 0.02, targetDir becomes local (±0.4, 0, 1), about 22 degrees aside, away
    /// from the target's side. Otherwise the previous targetDir is kept.
    /// </summary>
    void CalculateMoveDirection()
    {
        Vector3 moveDir = Vector3.zero;
        if (playerMate == null)
        {
            if (playerTransform != null)
            {
                moveDir = myTransform.position - playerTransform.position;
            }
        }
        else if (playerMate != null)
        {
            moveDir = myTransform.position - playerMate.transform.position;
        }

        moveDir.Normalize();
        Vector3 localDir = myTransform.InverseTransformDirection(myTransform.forward);

        if (moveDir.y > 0.02f || moveDir.y < -0.02f)
        {
            if (isPlayerOnLeft())
            {
                targetDir = myTransform.TransformDirection(new Vector3(0.4f, localDir.y, localDir.z));
            }
            else
            {
                targetDir = myTransform.TransformDirection(new Vector3(-0.4f, localDir.y, localDir.z));
            }
        }
    }
    #endregion

    #region Physics
    /// <summary>
    /// Only a placeholder until OnCollisionExit sets a real reversed direction.
    /// </summary>
    private Vector3 targetForcedDir = Vector3.one*-1f;
    /// <summary>
    /// Running attackers aim straight at their target on a flattened direction, while others use
    /// CalculateMoveDirection. Time.deltaTime inside FixedUpdate equals the fixed step, so speed
    /// 300 with a 0.02 step gives 6 units per second. The current vertical velocity is kept, so
    /// gravity still applies.
    /// </summary>
    void DoPhysics()
    {
        if (state == Constants.EnemyState.kEnemyRunning || state == Constants.EnemyState.kEnemyIdle ||state==Constants.EnemyState.kEnemyRunAway)
        {
            if (isControllable)
            {
                if (state == Constants.EnemyState.kEnemyRunning)
                {
                    if (canAttack)
                    {
                        if (playerMate == null)
                        {
                            if (playerTransform != null)
                            {
                                targetDir = Vector3.Normalize(playerTransform.position - myTransform.position);
                            }
                        }
                        else
                        { 
                            targetDir = Vector3.Normalize(playerMate.transform.position - myTransform.position);
                        }

                        targetDir.y = 0f;
                    }
                    else
                    {
                        CalculateMoveDirection();
                    }


                    if (shouldStop == false)
                    {
                        myTransform.forward = Vector3.Slerp(myTransform.forward, targetDir, Time.fixedDeltaTime * 2f);
                        Vector3 temp = myTransform.forward * speed * Time.deltaTime;
                        temp.y = myRigidbody.velocity.y;
                        myRigidbody.velocity = temp;
                    }
                    else
                    {
                        
                        // Horizontal velocity loses 10 * fixedDeltaTime of its value each step,
                        // 20% at 0.02. The animator is then held in Attack for attackers and in
                        // Idle for others.
                        myRigidbody.velocity = Vector3.Lerp(myRigidbody.velocity, new Vector3(0f, myRigidbody.velocity.y, 0f), Time.fixedDeltaTime * 10f);
                        if (canAttack)
                        {
                            if (!myAnimator.GetCurrentAnimatorStateInfo(0).IsName("Attack"))
                            {
                                myAnimator.SetTrigger("Attack");
                            }
                        }
                        else
                        {
                            if (!myAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
                            {
                                myAnimator.SetTrigger("Idle");
                            }
                        }
                    }
                }
                else if(state==Constants.EnemyState.kEnemyRunAway)
                {
                    // RunAway has already inverted targetDir, so no new target is computed here.
                    myTransform.forward = Vector3.Slerp(myTransform.forward, targetDir, Time.fixedDeltaTime * 2f);
                    Vector3 temp = myTransform.forward * speed * Time.deltaTime;
                    temp.y = myRigidbody.velocity.y;
                    myRigidbody.velocity = temp;
                }
            }
        }
        else if (state == Constants.EnemyState.kEnemeyChangingForcedDirection)
        {
            // The turn is ten times faster than normal steering. It ends when the unit vectors are
            // less than 0.1 apart, roughly 6 degrees.
            myTransform.forward = Vector3.Slerp(myTransform.forward, targetForcedDir, Time.fixedDeltaTime * 10f);
            float dist = Vector3.Distance(myTransform.forward, targetForcedDir);
            if(dist<0.1f)
            {
                state = Constants.EnemyState.kEnemyRunning;
            }
        }
    }
    #endregion
    #region Rotate to face terrain
    void RotateOnSlope()
    {
        AdjustRotation();
    }

    /// <summary>
    /// Casts down from the collider centre for extents.y * 5, or * 10 for small enemies, so an
    /// extent of 1 gives 5 units. On terrain or water, it lerps the enemy's up axis toward the
    /// surface normal while keeping its heading. Any other hit resets pitch and roll at once, and
    /// no hit leaves the rotation as it is.
    /// </summary>
    void AdjustRotation()
    {
        Ray ray = new Ray(GetComponent<Collider>().bounds.center, Vector3.down);

        float distanceMultiplier = 5f;
        if(isSmall)
        {
            distanceMultiplier = 10f;
        }

        RaycastHit hit = new RaycastHit();
        if (Physics.Raycast(ray, out hit, GetComponent<Collider>().bounds.extents.y * distanceMultiplier))
        {
            if (hit.transform.tag.Equals("Terrain")|| hit.transform.tag.Equals("Water"))
            {
                Quaternion rotation = Quaternion.FromToRotation(transform.up, hit.normal) * myTransform.rotation;

                rotation.eulerAngles = new Vector3(rotation.eulerAngles.x, rotation.eulerAngles.y, rotation.eulerAngles.z);

                myTransform.rotation = Quaternion.Lerp(myTransform.rotation,rotation,Time.deltaTime*10f);
            }
            else
            {
                myTransform.localEulerAngles = new Vector3(0, myTransform.localEulerAngles.y, 0);
            }
        }
        
    }
    #endregion

    void FreezeAllConstraints()
    {
        myRigidbody.constraints = RigidbodyConstraints.FreezeAll;
    }

    #region Death + Clean Up
    void CheckForSubMiniQuestCompletion()
    { 

    }

    /// <summary>
    /// state turns dead first, so Provoked and the delayed RegisterForVolumeEvents ignore the enemy
    /// from here on. Horizontal velocity is zeroed. A drowning enemy keeps Y free so it can sink
    /// and is force-removed after 2 s; every other enemy is frozen in place.
    /// </summary>
    public void Die(bool shouldPlaySound)
    {
            energyBar.gameObject.SetActive(false);
            
            state = Constants.EnemyState.kEnemyDead;

            //Stop constant falling on death to make it appear as they are resting on something...
            if (myRigidbody)
            {
                myRigidbody.velocity = new Vector3(0f, myRigidbody.velocity.y, 0f);
            }

        if (myRigidbody)
        {
            //Default, freeze
            if (canDrown && isOnWater)
            {
                myRigidbody.constraints =  RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
                Invoke("RemoveForcedAfterDelay", 2f);
            }
            else
            {
                myRigidbody.constraints = RigidbodyConstraints.FreezeAll;
            }
        }

        gameObject.layer = LayerMask.NameToLayer(deadEnemyLayerName);
            gameObject.tag = "Untagged";
            // Stops any pending or repeating damage ticks scheduled by name.
            CancelInvoke("DecreasePlayerHealth");

            // Rewards, boss kills, the energy refill, the mate rescue and onDeath run only for a
            // counted kill. Silent deaths from the boundary, failed placement or distance skip
            // them all.
            if (shouldPlaySound)
            {
                if (deathSource && !isDeadAtStart)
                {
                    deathSource.Play();
                }

                if (GetComponent<InvadingEnemy>())
                {
                    GetComponent<InvadingEnemy>().Died();
                }

                // The added Food component, the trigger collider and the EatEnemy tag turn the
                // body into something that can be eaten.
                gameObject.AddComponent<Food>();

                CheckForBossKill();
                CheckForEnemyClanBossKill();

                //We sent refill energy request from server on boss spawn
                if (!isDeadAtStart)
                {
                    GameController.SharedController().RefillEnergy();
                }

                if (playerMate != null)
                {
                    GameController.SharedController().StopSaveTimer();
                    GameController.SharedController().ShowMessage("大副得救了！", 3f);
                }
                GetComponent<BoxCollider>().isTrigger = true;

                gameObject.tag = "EatEnemy";

                CheckForKillQuestCompletion();

                // Only water-only enemies with an EnemyEatTransform are pushed up by an impulse of
                // 100.
                if (this.onWaterOnly)
                {
                    //Bounce to water
                    if(GetComponent<EnemyEatTransform>())
                    if (myRigidbody)
                    {
                        myRigidbody.AddForce(Vector3.up * 100f, ForceMode.Impulse);
                    }
                }

                CheckForSubMiniQuestCompletion();
                if (onDeath != null)
                {
                    onDeath(this);
                }
            }

            // With a Dead animator parameter, the death animation plays and the ragdoll may
            // follow. A PlayerModel gets it through its onDeathComplete event; otherwise it comes
            // after a timed delay. Without that parameter, a die effect plays and the renderer is
            // hidden instead.
            if (myAnimator && myAnimator.ContainsParam("Dead"))
            {
                if (enableRagdoll && ragdollSwitcher != null)
                {
                    if (model.GetComponent<PlayerModel>())
                    {
                        model.GetComponent<PlayerModel>().onDeathComplete += EnableRagdoll;
                    }
                    else
                    {
                        float length = myAnimator.GetCurrentAnimatorStateInfo(0).length;
                        Invoke("EnableRagdoll", length*ragdollEnableDelayMultiplier);
                    }
                }

                myAnimator.SetTrigger("Dead");
                SetGroundedModelPos(true);
            }
            else if (dieEffect)
            {
                GetComponent<Collider>().isTrigger = true;

                // Turning the effect off first makes SetActive(true) restart it even when it was
                // left active. TurnOffRenderer hides the mesh 0.25 s later.
                if (dieEffect.activeSelf)
                {
                    dieEffect.SetActive(false);
                }

                dieEffect.SetActive(true);
                StartCoroutine(TurnOffRenderer());
            }

            UnRegisterForVolumeEvents();

            //We disable the box collider as sometimes player can't get on top of it and is embedded partially...

            if (canDrown && isOnWater)
            {
                GetComponent<BoxCollider>().isTrigger = true;
            }
            
            StopLooking();
            HideMiniMapItem();

            // Lets the offline player re-evaluate nearby enemies now that this one is dead.
            if (GameController.SharedController().player && Controller.gameModeType == GameModeType.kOffline)
            {
                GameController.SharedController().player.CheckForNearbyEnemies();
            }
    }

    /// <summary>
    /// Destroys the map marker's item and then the component itself. Init adds a fresh one on the
    /// next reuse.
    /// </summary>
    public void HideMiniMapItem()
    {
        if (mapItem != null)
        {
            mapItem.DestroyItem(true);
            Destroy(mapItem);
        }
    }

    /// <summary>
    /// Each Init call adds a new bl_MiniMapItem, configured as a small, non-interactive icon that
    /// is not shown off screen.
    /// </summary>
    void CreateMiniMapItem()
    {
        mapItem = gameObject.AddComponent<bl_MiniMapItem>();
        mapItem.GraphicPrefab = graphicPrefab;
        mapItem.Icon = icon;
        mapItem.Size = 10f;
        mapItem.OffScreen = false;
        mapItem.isInteractable = false;
        mapItem.BorderOffScreen = 0.01f;
        mapItem.OffScreenSize = 10f;
        mapItem.m_Effect = ItemEffect.None;
    }

    void CheckForBossKill()
    {
        if (GetComponent<EnemyBoss>())
        {
            GetComponent<EnemyBoss>().Killed();
        }
    }

    void CheckForEnemyClanBossKill()
    {
        if(GetComponent<EnemyClanBoss>())
        {
           GetComponent<EnemyClanBoss>().Killed();
        }
    }

    /// <summary>
    /// Unsubscribes from onDeathComplete so that a reused enemy is not subscribed twice. It then
    /// turns off the animator and the root physics before switching on the ragdoll bones.
    /// </summary>
    void EnableRagdoll()
    {
        if (ragdollSwitcher != null && enableRagdoll)
        {
            myAnimator.enabled = false;

            if (model.GetComponent<PlayerModel>())
            {
                model.GetComponent<PlayerModel>().onDeathComplete -= EnableRagdoll;
            }
     
            // The rigidbody turns kinematic so ragdoll bones take over physics; a pooled enemy's
            // EnableComponents(true) clears it again.
            GetComponent<Rigidbody>().isKinematic = true;
            GetComponent<BoxCollider>().isTrigger = true;
            ragdollSwitcher.EnableRagdoll(true);
        }
    }

    /// <summary>
    /// When Controller.KillEnemyClan returns true, the all-clans message and sound play; otherwise
    /// the single clan-boss ones do.
    /// </summary>
    void KillEnemyClan(int clanNumber)
    {
        if (Controller.KillEnemyClan(clanNumber))
        {
            GameController.SharedController().ShowTipText("所有的氏族都被打败了！！", 3f);
            GameController.SharedController().soundManager.PlayAllClanBossesDefeatSound();
        }
        else
        {
            GameController.SharedController().ShowTipText("族长被打败了！", 3f);
            GameController.SharedController().soundManager.PlayClanBossDefeatSound();
        }
    }

    IEnumerator TurnOffRenderer()
    {
        yield return new WaitForSeconds(0.25f);
        if (gameObject.GetComponentInChildren<Renderer>())
        {
            gameObject.GetComponentInChildren<Renderer>().enabled = false;
        }
    }
    #endregion

    #region Stats and Animation Section
    /// <summary>
    /// Adds the reward to the currency and reports it to the game controller with the enemy's type
    /// and extra.
    /// </summary>
    public void UpdateStats()
    {
        Controller.UpdateCurrency(rewardValue);
        GameController.SharedController().UpdateData(rewardValue, type, extra);
    }

    /// <summary>
    /// Has effect only in the free or idle state. Reset sets free just before calling it, so the
    /// idle trigger fires on every reuse.
    /// </summary>
    public void PlayIdleAnimation()
    {
        if (state == Constants.EnemyState.kEnemyFree || this.state == Constants.EnemyState.kEnemyIdle)
        {
            myAnimator.SetTrigger("Idle");

            SetGroundedModelPos();
        }
    }

    void RepeatIdleAnimation()
    {
        PlayIdleAnimation();
    }

    /// <summary>
    /// Hides the blood effect one second after the coroutine starts.
    /// </summary>
    IEnumerator StopBlood()
    {
        yield return new WaitForSeconds(1f);
        bloodEffect.SetActive(false);
    }
    #endregion

    #region Idle Section
    public void StopSpecialEffects()
    {
        if (gameObject.GetComponent<SpecialEffectEnemy>())
        {
            gameObject.GetComponent<SpecialEffectEnemy>().Stop();
        }
    }
    #endregion
    /// <summary>
    /// Each call adds a new AudioSource to this object with linear rolloff. The caller owns it, as
    /// CheckAndPlayAttackSound does by destroying its source after the clip length.
    /// </summary>
    AudioSource GetAudioSource(AudioClip clip,float volume,bool loop=false)
    {
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.playOnAwake = false;
        source.loop = loop;
        source.rolloffMode = AudioRolloffMode.Linear;
        source.volume = volume;

        return source;
    }

    public void Provoked(KTPlayer player,bool isForced=false)
    {
        if (onProvoked != null)
        {
            if (state != Constants.EnemyState.kEnemyDead)
            {
                onProvoked(player,isForced);
            }
        }
    }

    #region Pool Specific
    /// <summary>
    /// Restores a pooled enemy. CancelInvoke stops the distance checks, ragdoll delays and forced
    /// removals left over from its previous life. The state is set to free before the idle
    /// animation call so that the call takes effect, and the renderer hidden by TurnOffRenderer is
    /// turned back on.
    /// </summary>
    public void Reset()
    {
        if (model == null)
        {
            model = gameObject;
        }
        if (myAnimator == null)
        {
            myAnimator = model.GetComponent<Animator>();
        }
        
        CancelInvoke();
        
        if (GameController.SharedController().player != null && Controller.gameModeType==GameModeType.kOffline)
        {
            if (playerTransform == null)
            {
                playerTransform  = GameController.SharedController().player.transform;
            }
        }

        gameObject.layer = LayerMask.NameToLayer(originalEnemyLayerName);
        isBeginAttackSoundPlayed = false;
        playerMate = null;
        state = Constants.EnemyState.kEnemyFree;
        PlayIdleAnimation();

        // maxHealth is multiplied by Constants.maxHealthMult on the first Reset only. With a
        // multiplier of 1.5 and 80 at start, a pooled enemy has 120 on every reuse.
        if (!isMaxHealthAdjusted)
        {
            maxHealth = (int)(Constants.maxHealthMult * maxHealth);
            isMaxHealthAdjusted = true;
        }

        health = maxHealth;
        shouldStop = false;
        
        GetComponent<Collider>().isTrigger = false;

        myTransform = transform;
        myRigidbody = GetComponent<Rigidbody>();
        SetupAudioSources();
        SetupRenderers();
        
        // Only rotation stays frozen. This undoes the full freezes set by Die, Stop or
        // EnableComponents(false).
        myRigidbody.constraints = RigidbodyConstraints.FreezeRotation;
        
        float h = 0;
        if (isSmall)
        {
            h = GetComponent<Collider>().bounds.extents.y / 2f * smallColliderMultiplier;
        }
        else
        {
            h = (-GetComponent<Collider>().bounds.extents.y) / 2f;
        }

        if (gameObject.GetComponentInChildren<Renderer>() && !gameObject.GetComponentInChildren<Renderer>().enabled)
        {
            gameObject.GetComponentInChildren<Renderer>().enabled = true;
        }

        // Puts the cast end at the same height as the cast start, so the line is level. With
        // centre Y 2 and extent 1 on a normal enemy, h is -0.5 and the end Y is 1.5.
        lineCastEnd.position = new Vector3(lineCastEnd.position.x, GetComponent<Collider>().bounds.center.y + h, lineCastEnd.position.z);
        // An eaten enemy is deactivated instead of being reused.
        if(!isColliderTriggerEnemy)
        if (isEaten)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Creates each source only once, so repeated Reset and Init calls reuse the existing ones.
    /// </summary>
    void SetupAudioSources()
    {
        if (attackClip != null && attackSource==null)
        {
            attackSource = GetAudioSource(attackClip, Controller.GetSFXValue());
        }

        if (deathClip != null && deathSource == null)
        {
            deathSource = GetAudioSource(deathClip, Controller.GetSFXValue());
        }
    }

    /// <summary>
    /// Adds an EnemyRenderer to the first child renderer, with a link back to this enemy. This
    /// happens offline only and once per component.
    /// </summary>
    void SetupRenderers()
    {
        if(enemyRenderer==null)
        if(Controller.gameModeType==GameModeType.kOffline)
            {
                Renderer renderer = GetComponentInChildren<Renderer>();
                if (renderer)
                {
                    EnemyRenderer rend = renderer.gameObject.AddComponent<EnemyRenderer>();
                    rend.parentEnemy = this;
                    enemyRenderer = renderer;
                }
            }
    }

    /// <summary>
    /// The optional mate becomes the movement and attack target. Passing null makes the enemy
    /// target the player.
    /// </summary>
    public void Init(FamilyMember mate = null)
    {
        SetGameModeTypeScripts();
        gameObject.tag = "Untagged";
        GetComponent<BoxCollider>().isTrigger = false;

        CreateMiniMapItem();
               
        if (model == null)
        {
            model = gameObject;
            
        }
        if(myAnimator==null)
        {
            myAnimator = model.GetComponent<Animator>();
        }

        myAnimator.enabled = true;

        // When attacks are globally disabled, damage is zeroed on every Init and the half-raise is
        // skipped.
        if (!Constants.canAttack)
        {
            damageValue = 0;
        }
        else if (!isDamageValueAdjusted)
        {
            // diff is damageValue * -0.5, so subtracting it raises damage by half, truncated
            // toward zero: 10 gives diff -5 and damage 15, 7 gives diff -3.5 cast to -3 and damage
            // 10. This runs on the first Init only, so a pooled enemy that started at 10 keeps 15
            // on every reuse.
            float diff = damageValue * -0.5f;
            damageValue -= (int)diff;
            isDamageValueAdjusted = true;
        }

        // Turns the ragdoll off so that a reused enemy animates again.
        if (ragdollSwitcher != null)
        {
            ragdollSwitcher.EnableRagdoll(false);
        }

        SetupAudioSources();
        SetupRenderers();

        playerMate = mate;
        isBeginAttackSoundPlayed = false;
        isSafe = true;
        state = Constants.EnemyState.kEnemyIdle;
        // Restarts the health bar at full maximum with the green colour.
        energyBar.gameObject.SetActive(true);
        energyBar.SetValueMax(maxHealth);
        energyBar.SetValueCurrent(health);

        
        FilledRendererUGUI r = energyBar.gameObject.GetComponent<FilledRendererUGUI>();
        r.spriteBarColor = Color.green;
        
        gameObject.layer = LayerMask.NameToLayer(originalEnemyLayerName);
        myRigidbody.drag = 0f;

        if (attackSource)
        {
            attackSource.volume = Controller.GetSFXValue();
        }
        if (deathSource)
        {
            deathSource.volume = Controller.GetSFXValue();
        }

        if(canDrown)
        {
            GetComponent<BoxCollider>().isTrigger = false;
        }

        bool shouldMove = false;

        // Casts down from 30 units above the enemy, only against the generator's placement layers.
        // The enemy lands on terrain, or on water that has a Water component. An onWaterOnly enemy
        // over terrain, a hit on anything else, or no hit at all becomes a silent death plus a
        // removal as eaten.
        if (!isAmbushEnemy)
        {
            // The enemy is made upright first, so the tilt toward the ground normal starts from a
            // known rotation.
            myTransform.eulerAngles = Vector3.zero;
            RaycastHit hit;
            if (Physics.Raycast(myTransform.position + new Vector3(0, 30, 0), Vector3.down, out hit, Mathf.Infinity, GameController.SharedController().enemyGenerator.enemyPlacementLayer.value))
            {
                if (hit.transform.tag.Equals("Terrain") || (hit.transform.tag.Equals("Water") && hit.transform.GetComponent<UnityStandardAssets.Water.Water>()))
                {
                    if (onWaterOnly && hit.transform.tag.Equals("Terrain"))
                    {
                        Die(false);
                        Remove(true);
                    }
                    else
                    {
                        Vector3 addedHit = hit.point + new Vector3(0f, this.placementYPosAdd, 0f);
                        myTransform.position = addedHit;
                        Quaternion rotation = Quaternion.FromToRotation(transform.up, hit.normal) * myTransform.rotation;

                        rotation.eulerAngles = new Vector3(rotation.eulerAngles.x, rotation.eulerAngles.y, rotation.eulerAngles.z);

                        // This single lerp applies only part of the tilt, about 17% at 60 fps.
                        // AdjustRotation finishes it over later frames.
                        myTransform.rotation = Quaternion.Lerp(myTransform.rotation, rotation, Time.deltaTime * 10f);

                        shouldMove = true;
                    }
                }
                else
                {
                    Die(false);
                    Remove(true);
                }
            }
            else
            {
                Die(false);
                Remove(true);
            }
        }

        if (isColliderTriggerEnemy)
        {
            shouldMove = true;
        }

        SetGroundedModelPos();

        // The distance check runs every 2 seconds for attackers and every 5 for others, and only
        // offline. Beyond 300 units, CheckForRemoval kills a living enemy that is not a
        // collider-trigger one, without sound.
        int updateTime = 5;
        if (canAttack)
        {
            updateTime = 2;
        }

        CheckForBossDisabling();

        if (Controller.gameModeType == GameModeType.kOffline)
        {
            InvokeRepeating("CheckForRemoval", updateTime, updateTime);
        }

        // Volume registration is delayed 0.2 s and skipped when Die ran first. Die unregisters
        // directly, and removing a handler that was never added is harmless for a C# event.
        Invoke("RegisterForVolumeEvents", 0.2f);

        // The enemy is idle here, so this makes the rigidbody kinematic and frozen and hides the
        // bar. The BoxCollider is also disabled for normal enemies. Idle movement is left alone
        // because isExternal is false; SetupIdleMovement starts it just after.
        this.EnableComponents(false);

        if (shouldMove)
        {
            SetupIdleMovement();
        }
    }

    /// <summary>
    /// Makes sure EnemyActions is present. Offline, it also adds EnemyOfflineController once and
    /// removes any NetworkEnemy.
    /// </summary>
    void SetGameModeTypeScripts()
    {
        if(!GetComponent<EnemyActions>())
        {
            gameObject.AddComponent<EnemyActions>();
        }
        if (Controller.gameModeType == GameModeType.kOffline && !GetComponent<EnemyOfflineController>())
        {
            gameObject.AddComponent<EnemyOfflineController>();
            if (GetComponent<NetworkEnemy>())
            {
                Destroy(GetComponent<NetworkEnemy>());
            }
        }
    }

    void CheckForKillQuestCompletion()
    {

    }

    /// <summary>
    /// Lets a boss component check whether it was already killed, whenever the enemy is
    /// initialised.
    /// </summary>
    void CheckForBossDisabling()
    {
        if (GetComponent<EnemyBoss>())
        {
            GetComponent<EnemyBoss>().CheckIfKilled();
        }
        else if(GetComponent<EnemyClanBoss>())
        {
            GetComponent<EnemyClanBoss>().CheckIfKilled();
        }
    }
    #endregion
    #region Dynamic Sound Volume Adjustment
    void RegisterForVolumeEvents()
    {
        // An enemy that died before this delayed call (Die unregisters) stays unregistered.
        if (state != Constants.EnemyState.kEnemyDead)
        {
            GameController.SharedController().soundManager.AdjustVolume += HandleAdjustVolume;
        }
    }

    void UnRegisterForVolumeEvents()
    {
        // Runs on every death, whether or not registration ever happened.
        GameController.SharedController().soundManager.AdjustVolume -= HandleAdjustVolume;
    }

    /// <summary>
    /// Applies the sound manager's new volume to both owned sources. The one-shot begin-attack
    /// source is not updated.
    /// </summary>
    void HandleAdjustVolume(float volume)
    {
        if (deathSource)
        {
            deathSource.volume = volume;
        }
        if (attackSource)
        {
            attackSource.volume = volume;
        }
    }
    #endregion

    public void BecomeSafe()
    {
        if (onBecomeSafe != null)
        {
            onBecomeSafe();
        }
    }

    public void CheckForEatQuestCompletion()
    {
        
    }

    #region Provoke Or Remove
    public bool ApplyDamage(int playerDamage,int playerId)
    {
        if (onApplyDamage != null)
        {
            return onApplyDamage(playerDamage,playerId);
        }

        return false;
    }

    void RemoveForcedAfterDelay()
    {
        if(onRemovedForced!=null)
        {
            onRemovedForced();
        }
    }

    /// <summary>
    /// Notifies listeners first, then reports whether the enemy is dead at that moment. After Die
    /// it returns true.
    /// </summary>
    public bool Remove(bool isEaten=false)
    {
        if (onRemove != null)
        {
            onRemove(isEaten);
        }
        if (state == Constants.EnemyState.kEnemyDead)
        {
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// Only idle enemies can be provoked. Collider-trigger enemies also need
    /// canColliderTriggerEnemyBeAttacked.
    /// </summary>
    public bool CanProvoke()
    {
        if (state == Constants.EnemyState.kEnemyIdle)
        {
            if (isColliderTriggerEnemy == false)
            {
                return true;
            }
            else
            {
                if(canColliderTriggerEnemyBeAttacked)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool IsIdle()
    {
        if (state == Constants.EnemyState.kEnemyIdle)
        {
            return true;
        }

        return false;
    }

    public bool IsFree()
    {
        if (state == Constants.EnemyState.kEnemyFree)
        {
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Running, attacking and direction-changing all count as provoked. A forced turn, running away
    /// and idle do not.
    /// </summary>
    public bool IsProvoked()
    {
        if (state == Constants.EnemyState.kEnemyRunning || state == Constants.EnemyState.kEnemyAttacking)
        {
            return true;
        }
        else if (state == Constants.EnemyState.kEnemyChangingDirection)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Takes effect once, freezing all movement. RunAway lifts the freeze, and Reset clears the
    /// flag.
    /// </summary>
    public void Stop()
    {
        if (shouldStop == false)
        {
            shouldStop = true;
            myRigidbody.constraints = RigidbodyConstraints.FreezeAll;
        }
    }

    /// <summary>
    /// Dead, eaten or already fleeing enemies are ignored. The flee direction points directly away
    /// from the player; with no player known, targetDir keeps its previous value. Only a full
    /// freeze is relaxed to frozen rotation.
    /// </summary>
    public void RunAway()
    {
        if (state != Constants.EnemyState.kEnemyDead && state!=Constants.EnemyState.kEnemyRunAway && state!=Constants.EnemyState.kEnemyEaten)
        {
            state = Constants.EnemyState.kEnemyRunAway;

            CancelInvoke("DecreasePlayerHealth");

            if (myRigidbody.constraints == RigidbodyConstraints.FreezeAll)
            {
                myRigidbody.constraints = RigidbodyConstraints.FreezeRotation;
            }


            if (playerTransform != null)
            {
                targetDir = Vector3.Normalize(playerTransform.position - myTransform.position);
                //Inversing the target now instead later, Should be fine...
                targetDir *= -1f;
            }

            if (isOnWater && myAnimator.ContainsParam("Swim"))
            {
                myAnimator.SetTrigger("Swim");
            }
            else
            {
                myAnimator.SetTrigger("Run");
            }

            SetFlyingModelPos();
        }
    }

    /// <summary>
    /// A running enemy whose animator is not in Run drops back to idle first, so that it qualifies
    /// below. Components are toggled only in the idle, free or forced-turn states; any other state
    /// changes nothing. Idle movement is paused or resumed only when the call comes from outside
    /// and the enemy is idle.
    /// </summary>
    public void EnableComponents(bool enable,bool isExternal=false)
    {
        if (state == Constants.EnemyState.kEnemyRunning)
        {
            if (!myAnimator.GetCurrentAnimatorStateInfo(0).IsName("Run"))
            {
                state =Constants.EnemyState.kEnemyIdle;
            }
        }

        if (state == Constants.EnemyState.kEnemyIdle || state == Constants.EnemyState.kEnemyFree || state==Constants.EnemyState.kEnemeyChangingForcedDirection)
        {
            if (!isColliderTriggerEnemy && !canColliderTriggerEnemyBeAttacked)
            {
                GetComponent<BoxCollider>().enabled = enable;
            }
            if (myRigidbody == null)
            {
                myRigidbody = GetComponent<Rigidbody>();
            }

            myRigidbody.isKinematic = !enable;
            energyBar.gameObject.SetActive(enable);
            if (!enable)
            {
                myRigidbody.constraints = RigidbodyConstraints.FreezeAll;
            }
            if (state == Constants.EnemyState.kEnemyIdle)
            {
                if (isExternal)
                {
                    if (enable)
                    {
                        ContinueIdleMovement();
                    }
                    else
                    {
                        StopIdleMovement(true);
                    }
                }
            }
        }
    }
    #endregion
    #region Moving Idle Enemies
    /// <summary>
    /// Starts the PhysicalIdleMovement at the enemy's speed and snaps a flyer to its flying height.
    /// Enemies without that component stay still.
    /// </summary>
    void SetupIdleMovement()
    {
        if(GetComponent<PhysicalIdleMovement>())
        {
            myAnimator.SetTrigger("Run");
            if(canFly)
            {
                model.transform.localPosition = new Vector3(model.transform.localPosition.x, flyingModelYPos, model.transform.localPosition.z);
            }
            GetComponent<PhysicalIdleMovement>().InitMovement(speed);
        }
    }

    /// <summary>
    /// A flyer is snapped back to its normal height before the movement is stopped. canResume is
    /// passed through to the movement component.
    /// </summary>
    public void StopIdleMovement(bool canResume)
    {
        if (GetComponent<PhysicalIdleMovement>())
        {
            if (canFly)
            {
                model.transform.localPosition = new Vector3(model.transform.localPosition.x, normalModelYPos, model.transform.localPosition.z);
            }
            PlayIdleAnimation();
            GetComponent<PhysicalIdleMovement>().StopMovement(canResume);
        }
    }

    void ContinueIdleMovement()
    {
        if(GetComponent<PhysicalIdleMovement>())
        {
            if (canFly)
            {
                model.transform.localPosition = new Vector3(model.transform.localPosition.x, flyingModelYPos, model.transform.localPosition.z);
            }
            myAnimator.SetTrigger("Run");
            GetComponent<PhysicalIdleMovement>().ResumeMovement();
        }
    }
    #endregion
    #region Action Stuff
    /// <summary>
    /// Sets the Attack trigger and returns the length of the animator's current state on layer 0,
    /// as read right after the trigger.
    /// </summary>
    public float PlayAttackAnim()
    {
        myAnimator.SetTrigger("Attack");

        return GetAttackAnimLength();
    }

    public float GetAttackAnimLength()
    {
        return myAnimator.GetCurrentAnimatorStateInfo(0).length;
    }

    public void PlayIdleAnim()
    {
        PlayIdleAnimation();
    }

    /// <summary>
    /// Plays the begin-attack clip once on a temporary source that is destroyed after the clip's
    /// length.
    /// </summary>
    public void CheckAndPlayAttackSound()
    {
        if (attackBeginClip != null)
        {
            if (!isBeginAttackSoundPlayed)
            {
                isBeginAttackSoundPlayed = true;

                AudioSource source = this.GetAudioSource(attackBeginClip, Controller.GetSFXValue());
                source.Play();
                Destroy(source, attackBeginClip.length);
            }
        }
    }

    public void PlayAttackSource()
    {
        if (attackSource)
        {
            attackSource.Play();
        }
    }
    #endregion
}
