/*
 * Drives one clan companion as a small state machine. Start reads saved progress to decide whether
 * the member already follows the player, waits unlocked with a minimap icon, or stays idle; Unlock
 * later turns a found member into a follower. FixedUpdate moves the Rigidbody by state: running to
 * a point offset from an enemy and attacking within 5 units, running back to the player's home
 * point, or walking forward while following, while Update faces the player and blends the model's
 * height. State changes through SetStateAndAnim cannot leave Dead, and leave Attacking only when
 * forced. Rigidbody constraints double as a stop marker: FreezeAll means halted and FreezeRotation
 * means moving, and the trigger and collision handlers use this to stop and restart followers in
 * chains.
 */
using static Constants;
using UnityEngine;
using System.Linq;

/// <summary>
/// Start and FollowPlayer fetch both components with GetComponent, and the attribute makes Unity
/// add them when this script is attached.
/// </summary>
[RequireComponent(typeof(BoxCollider), typeof(Rigidbody))]
public class FamilyMember : MonoBehaviour
{
    // Inspector
    public GameObject model;
    public SkinnedMeshRenderer[] meshRenderers;
    /// <summary>
    /// Keys saved progress through Controller and picks the fixed offsets in PlaceAtBack (1 to 6),
    /// PlaceInFront and SetHelpingPosition (1 to 4); any other number leaves those offsets at zero.
    /// </summary>
    public int familyNumber;
    public float speed;
    /// <summary>
    /// Local heights for the model child; Update eases toward whichever one SetFlyingPos or
    /// SetGroundedPos last chose.
    /// </summary>
    public float flyingModelYPos = 1.5f;
    public float normalModelYPos;
    /// <summary>
    /// Seconds after GoBackHome during which the member keeps its heading instead of turning toward
    /// home; zero or less skips the pause.
    /// </summary>
    public float ignoreDirectionDelay;
    public bool canFly = true;

    /// <summary>
    /// When false, Help returns false at once, so the member never joins an attack.
    /// </summary>
    public bool isHelpful;

    public int tatooMatIndex = 1;

    public GameObject miniMapGraphicPrefab;
    public Sprite miniMapIcon;

    // Internal Use
    [HideInInspector]
    public FamilyMember dependendFamilyMember;
    private Transform myTransform;
    private Transform targetTransform;
    private Rigidbody myRigidBody;
    private Collider myCollider;
    private FamilyMemberState state;
    /// <summary>
    /// State saved by ChangeDirection before a sidestep and put back by CheckInFront when the way
    /// ahead is clear.
    /// </summary>
    private FamilyMemberState prevState;
    private bool canHelp;
    private bool isGrounded;
    private bool isHelping;
    private bool canReturnBack;
    private bool isDead;
    private bool isIgnoringDirection;
    /// <summary>
    /// Set by Unlock while speed is cut to 60 percent; the first StopWhileFollowing that actually
    /// freezes the body puts normalSpeed back.
    /// </summary>
    private bool isStartingSpeedReduced;
    private bool isGivingBirth;
    private bool isHowling;
    /// <summary>
    /// Grows in Update while no terrain or water contact is registered and is reset on landing;
    /// GetMoveDownValue reads it.
    /// </summary>
    private float inAirTime;
    /// <summary>
    /// Distance from the enemy, always positive, at which Help places the aim point.
    /// </summary>
    private float posChangeVal;
    private float targetModelYPos;
    /// <summary>
    /// Help stores a local offset here whose x and y tilt the approach point; FollowPlayer
    /// overwrites it with the player's world position, used there only to measure distance.
    /// </summary>
    private Vector3 targetDirection;
    private Renderer childRenderer;
    private Animator modelAnimator;
    /// <summary>
    /// Update counter for RotateOnSlope, which casts only on multiples of 5; starting at 1, the
    /// first cast happens on the fifth Update.
    /// </summary>
    private int raycastCount = 1;
    private float lastSpeed;
    private float normalSpeed;
    private bl_MiniMapItem mapItem;
    private AudioSource speakSource;

    /// <summary>
    /// Seconds of contact with a stopped family member closer than 5 units, summed in
    /// OnCollisionStay.
    /// </summary>
    private float collisionStayCount;

    // Properties
    public bool CanHelp
    {
        get
        {
            return canHelp;
        }
    }

    public bool IsHelping
    {
        get
        {
            return isHelping;
        }
    }

    // Unity	
	void Start()
    {
        // FollowPlayer fetches these references again when they are null, so it also works if
        // called before Start has run.
        myTransform = transform;
        myRigidBody = GetComponent<Rigidbody>();
        modelAnimator = model.GetComponent<Animator>();
        myCollider = GetComponent<Collider>();

        // Clips are ordered by the number after the name prefix, so names ending in _2 and _10
        // sort 2 before 10 rather than as text; int.Parse throws on any other suffix, and an empty
        // folder makes sounds[0] throw.
        AudioClip[] sounds = Resources.LoadAll<AudioClip>("Sounds/Call").OrderBy(t => int.Parse(t.name.Replace("Player-Call-Sound_", string.Empty))).ToArray();
        speakSource = GetAudioSource(sounds[0], Controller.GetSFXValue());

        // Free marks a member not yet found; Unlock accepts only Free or Idle.
        state = FamilyMemberState.kFamilyMemberFree;
        SetGroundedPos();

        // Three cases: already a friend, so the member is placed by the player and follows;
        // unlocked but not found, so it gets a minimap icon and stays Free; or locked, which makes
        // it Idle.
        if (Controller.IsFamilyMemberUnlocked(familyNumber) && Controller.IsFamilyFriend(familyNumber))
        {
            Vector3 pos = GameController.SharedController().player.transform.position;
            // The downward placement ray starts 5 units above the player's height.
            PlaceAtBack(pos.y + 5);
            myTransform.eulerAngles = new Vector3(myTransform.eulerAngles.x, GameController.SharedController().player.transform.localEulerAngles.y, myTransform.eulerAngles.z);

            canHelp = true;
            // Entered from Free, so BecomeIdle sets Idle, freezes the body and schedules the
            // delayed Idle trigger; FollowPlayer below then moves the member on to Follow.
            BecomeIdle(false, true);
            // Death is restored from saved progress after BecomeIdle. FixedUpdate then does
            // nothing for this member, and in the dead state FollowPlayer below leaves it lying.
            isDead = Controller.IsFamilyMemberKilled(familyNumber);

            if (isDead)
            {
                // Forced so the change from Idle cannot be refused; after this, every
                // SetStateAndAnim call leaves the state as Dead.
                SetStateAndAnim(FamilyMemberState.kFamilyMemberDead, true);
                modelAnimator.SetTrigger("Dead");
            }

            Invoke("HideMapIcon", 0.25f);

            // The member joins the player's list even when restored as dead.
            GameController.SharedController().player.familyMembers.Add(this);
            FollowPlayer();
        }
        else if (Controller.IsFamilyMemberUnlocked(familyNumber))
        {
            CreateMiniMapItem();
        }
        else
        {
            // A locked member cannot help, and Unlock is the only code here that sets canHelp back
            // to true.
            canHelp = false;
            BecomeIdle();
        }

        // Set after all three branches, so even a restored follower starts grounded and not
        // helping.
        isGrounded = true;
        isHelping = false;
        canReturnBack = false;

        // Help checks this renderer's visibility before moving a far member.
        childRenderer = GetComponentInChildren<Renderer>();

        if (speakSource)
        {
            speakSource.volume = Controller.GetSFXValue();
        }

        // The volume and high-speed handlers are hooked a moment after start (OnDestroy unhooks them).
        Invoke("RegisterForVolumeEvents", 0.25f);
        Invoke("UpdateTexture", 0.25f);
        Invoke("UpdateTatoo", 0.25f);
    }

    void OnDestroy()
    {
        // Removes the handlers that RegisterForVolumeEvents adds; removing a handler that was
        // never added leaves a C# event unchanged, so this also holds when destroyed within the
        // first quarter second.
        UnRegisterForEvents();
    }

    /// <summary>
    /// Adds a new AudioSource to this GameObject on every call, with linear rolloff and neither
    /// looping nor playing on awake.
    /// </summary>
    AudioSource GetAudioSource(AudioClip clip, float volume = 0.75f)
    {
        AudioSource audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.clip = clip;
        audioSource.playOnAwake = false;
        audioSource.rolloffMode = AudioRolloffMode.Linear;
        audioSource.loop = false;
        audioSource.volume = volume;
        return audioSource;
    }

    void CheckForMiniQuestCompletionAtStart()
    {
        // Destroys the whole GameObject, not only this component.
        Destroy(this.gameObject);
    }

    void RegisterForVolumeEvents()
    {
        GameController.SharedController().soundManager.AdjustVolume += HandleAdjustVolume;
        // Player speed events.
        KTPlayer player = GameController.SharedController().player;
        player.onHighSpeedStart += OnHighSpeedStart;
        player.onHighSpeedEnd += OnHighSpeedEnd;
    }

    void UnRegisterForEvents()
    {
        GameController.SharedController().soundManager.AdjustVolume -= HandleAdjustVolume;
        // Player speed events.
        KTPlayer player = GameController.SharedController().player;
        player.onHighSpeedStart -= OnHighSpeedStart;
        player.onHighSpeedEnd -= OnHighSpeedEnd;
    }

    void HandleAdjustVolume(float volume)
    {
        if (speakSource)
        {
            speakSource.volume = volume;
        }
    }

    /// <summary>
    /// Example: speed 8 becomes 16 and OnHighSpeedEnd puts 8 back; a second start before an end
    /// would save 16, so the two events must alternate.
    /// </summary>
    void OnHighSpeedStart()
    {
        lastSpeed = speed;
        speed *= 2;
    }

    void OnHighSpeedEnd()
    {
        speed = lastSpeed;
    }

    void Update()
    {
        RotateOnSlope();
        UpdateAirTime();

        // Only the model's local y changes; a factor of deltaTime times 10 closes about a sixth of
        // the gap per frame at 60 fps.
        model.transform.localPosition = Vector3.Lerp(model.transform.localPosition, new Vector3(model.transform.localPosition.x, targetModelYPos, model.transform.localPosition.z), Time.deltaTime * 10);

        if (state == FamilyMemberState.kFamilyMemberFollow)
        {		
            // Follow player
            myTransform.LookAt(GameController.SharedController().player.transform.position);

            // Setting Run only when the base layer is not already in Run avoids re-firing the
            // trigger every frame.
            if (!modelAnimator.GetCurrentAnimatorStateInfo(0).IsName("Run"))
            {
                modelAnimator.SetTrigger("Run");
            }
        }
    }

    /// <summary>
    /// Called from FixedUpdate within 5 units of the aim point and from OnCollisionEnter on
    /// touching the target; it stops the enemy and enters Attacking without forcing.
    /// </summary>
    void StartAttacking()
    {
        // Stop running and play attack animation
        myRigidBody.velocity = Vector3.zero;
        myTransform.LookAt(targetTransform);
        targetTransform.GetComponent<Enemy>().Stop();

        SetStateAndAnim(FamilyMemberState.kFamilyMemberAttacking);
        modelAnimator.SetTrigger("Attack");
        SetGroundedPos();
    }

    void FixedUpdate()
    {
        // A dead member does no movement here, so its Rigidbody keeps whatever velocity and
        // constraints it had.
        if (isDead)
        {
            return;
        }

        if (state == FamilyMemberState.kFamilyMemberRunning)
        {
            // Check if in attacking distance
            Vector3 movementDirection = Vector3.zero;

            // The offset (targetDirection.x, targetDirection.y, 1) is turned by the target's
            // rotation and scaled by posChangeVal; with offset (0, 0) and posChangeVal 3 the point
            // lies 3 units in front of the enemy.
            Vector3 targetDirectionPos = targetTransform.position + (targetTransform.TransformDirection(new Vector3(targetDirection.x, targetDirection.y, 1.0f)) * posChangeVal);

            float minimumDistance = 5.0f;
            float currentDistance = Vector3.Distance(targetDirectionPos, myTransform.position);

            if (currentDistance < minimumDistance)
            {
                StartAttacking();
            }
            else
            {
                // Set Direction to look at.
                Vector3 lookAtDir = Vector3.Normalize(targetDirectionPos - myTransform.position);
                lookAtDir.y = 0;
                // Slerp by fixedDeltaTime times 5 turns a share of the remaining angle per step,
                // and the zeroed y keeps the turn horizontal.
                myTransform.forward = Vector3.Slerp(myTransform.forward, lookAtDir, Time.fixedDeltaTime * 5.0f);
                                              
                // Get player in attacking distance.
                movementDirection = currentDistance < 10.0f ? myTransform.forward * speed * Time.fixedDeltaTime : myTransform.forward * (speed * 0.75f) * Time.fixedDeltaTime;

                // Full speed within 10 units and 75 percent farther out; with speed 300 and a 0.02
                // step that is 6 and 4.5 units per second. The y velocity is kept so gravity still
                // acts.
                movementDirection.y = myRigidBody.velocity.y;
                myRigidBody.velocity = movementDirection;
            }
        }
        else if (state == FamilyMemberState.kFamilyMemberAttacking)
        {
            // canReturnBack is true only on the first attacking step after Help, so one 30-second
            // fallback ReturnBack is scheduled per help; ReturnBack does nothing once helping has
            // ended.
            if (canReturnBack)
            {
                canReturnBack = false;
                CancelInvoke("ReturnBack");

                Invoke("ReturnBack", 30);
            }
            
            // Stop running and play attack animation
            myRigidBody.velocity = Vector3.zero;

            if (targetTransform.gameObject.activeSelf && targetTransform.GetComponent<Enemy>().State != EnemyState.kEnemyDead)
            {
                // Each fixed step deals 5 percent of the player's damage, truncated: DamageValue
                // 50 gives 2, and anything under 20 gives 0.
                if (targetTransform.GetComponent<Enemy>().ApplyDamage((int)(GameController.SharedController().player.DamageValue * 0.05f), -1))
                {
                    // Forced because SetStateAndAnim will not otherwise leave Attacking;
                    // ReturnBack then switches to Follow while isHelping is still set.
                    BecomeIdle(true);
                    ReturnBack();
                }
            }
            else
            {
                BecomeIdle(true);
                ReturnBack();
            }
        }
        else if (state == FamilyMemberState.kFamilyMemberRunningBack)
        {
            Vector3 movementDirection = Vector3.zero;
            Vector3 targetLocation = GameController.SharedController().player.homeTransform.position;

            float minimumDistance = 2.0f;
            float currentDistance = Vector3.Distance(targetLocation, myTransform.position);

            // Within 2 units of home the member idles and this step applies no velocity.
            if (currentDistance < minimumDistance)
            {
                BecomeIdle();
                return;
            }

            if (!isIgnoringDirection)
            {
                // Set Direction to look at.
                Vector3 lookAtDir = Vector3.Normalize(targetLocation - myTransform.position);
                lookAtDir.y = 0;
                myTransform.forward = Vector3.Slerp(myTransform.forward, lookAtDir, Time.fixedDeltaTime * 5.0f);
            }

            // While ignoring direction, the member keeps moving along the heading it had when
            // GoBackHome ran.
            movementDirection = myTransform.forward * speed * Time.fixedDeltaTime;

            movementDirection.y = myRigidBody.velocity.y;
            myRigidBody.velocity = movementDirection;
        }
        else if (state == FamilyMemberState.kFamilyMemberChangingDirection)
        {
            // Changing Direction, just wait for the changing direction coroutine to finish.
            if (!targetTransform)
            {
                return;
            }

            // In this state the member only watches its target and is forced idle once the target
            // is inactive or has zero health.
            if (targetTransform.gameObject.activeSelf)
            {
                if (targetTransform.GetComponent<Enemy>().IsHealthZero)
                {
                    BecomeIdle(true);
                }
            }
            else
            {
                BecomeIdle(true);
            }
        }
        else if (state == FamilyMemberState.kFamilyMemberFollow)
        {
            // Moves along the facing that Update points at the player; after StopWhileFollowing,
            // the FreezeAll constraint holds the member in place despite this velocity.
            Vector3 movementDirection = myTransform.forward * speed * Time.fixedDeltaTime;

            movementDirection.y = myRigidBody.velocity.y;
            myRigidBody.velocity = movementDirection;
        }
    }

    void OnCollisionEnter(Collision other)
    {        
        if (other.gameObject.CompareTag("Terrain") || other.gameObject.CompareTag("Water"))
        {
            isGrounded = true;
            inAirTime = 0;
        }
        else
        {
            // A colliding enemy counts as the target only when its position and rotation compare
            // equal to the current target's.
            if (other.gameObject.GetComponent<Enemy>() && state == FamilyMemberState.kFamilyMemberRunning)
            {
                // Character found the Target normally
                if (targetTransform.position == other.transform.position && targetTransform.eulerAngles == other.transform.eulerAngles)
                {
                    StartAttacking();
                }
            }
        }
    }

    void OnCollisionStay(Collision other)
    {
        // A moving follower (FreezeRotation) that stays within 5 units of a stopped family member
        // (FreezeAll) for over a second stops too. Inside physics callbacks Time.deltaTime equals
        // the fixed step, so the count is in seconds.
        if (other.transform.CompareTag("Family"))
        {
            if (myRigidBody.constraints == RigidbodyConstraints.FreezeRotation)
            {
                if (other.gameObject.GetComponent<Rigidbody>().constraints == RigidbodyConstraints.FreezeAll)
                {
                    float distance = Vector3.Distance(myTransform.position, other.transform.position);
                    if (distance < 5)
                    {
                        if (collisionStayCount > 1)
                        {
                            StopWhileFollowing();
                            collisionStayCount = 0;
                            // Records this member on the one it stopped behind, replacing any
                            // earlier entry, so restarting that member restarts this one.
                            other.gameObject.GetComponent<FamilyMember>().dependendFamilyMember = this;
                        }
                        else
                        {
                            collisionStayCount += Time.deltaTime;
                        }
                    }
                    else
                    {
                        collisionStayCount = 0;
                    }
                }
            }
        }
    }

    void OnCollisionExit(Collision other)
    {
        if (other.gameObject.CompareTag("Terrain") || other.gameObject.CompareTag("Water"))
        {
            isGrounded = false;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Unlock ignores this unless the member is Free or Idle and not yet a friend.
        if (other.transform.CompareTag("AttackCheckCollider"))
        {
            Unlock();
        }

        if (other.transform.CompareTag("WorkerFollowCollider"))
        {
            // Followers halt on entering and while inside a WorkerFollowCollider and restart on
            // leaving; birth and howling are skipped so their animations stay.
            if (state == FamilyMemberState.kFamilyMemberFollow && !isGivingBirth && !isHowling)
            {
                StopWhileFollowing();
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.transform.CompareTag("WorkerFollowCollider"))
        {
            if (state == FamilyMemberState.kFamilyMemberFollow && !isGivingBirth && !isHowling)
            {
                StartAgainWhileFollowing();
                collisionStayCount = 0;
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.transform.CompareTag("WorkerFollowCollider"))
        {
            if (state == FamilyMemberState.kFamilyMemberFollow && !isGivingBirth && !isHowling)
            {
                // Runs every physics step; StopWhileFollowing sets the Idle trigger each time but
                // does the freezing only while the body is not yet FreezeAll.
                StopWhileFollowing();
            }
        }
    }

    /// <summary>
    /// Halts a follower without changing its state, which stays Follow; the FreezeAll constraint is
    /// the stop marker that OnCollisionStay and StartAgainWhileFollowing rely on.
    /// </summary>
    void StopWhileFollowing()
    {
        modelAnimator.SetTrigger("Idle");

        if (myRigidBody.constraints != RigidbodyConstraints.FreezeAll)
        {
            myRigidBody.velocity = Vector3.zero;
            myRigidBody.constraints = RigidbodyConstraints.FreezeAll;

            RaycastHit hit;
            // Snaps to the ground with a ray from 2 units above, using the player's terrain layer
            // mask; the position changes only when the hit has a Terrain or Water tag.
            if (Physics.Raycast(myTransform.position + new Vector3(0, 2, 0), Vector3.down, out hit, Mathf.Infinity, GameController.SharedController().player.terrainLayer.value))
            {
                if (hit.transform.tag.Equals("Terrain") || hit.transform.tag.Equals("Water"))
                {
                    myTransform.position = hit.point;
                }
            }

            modelAnimator.SetTrigger("Idle");
            SetGroundedPos();

            if (isStartingSpeedReduced)
            {
                isStartingSpeedReduced = false;

                speed = normalSpeed;
            }
        }
    }

    /// <summary>
    /// Restarts this member and then, recursively, the member recorded behind it, clearing each
    /// link after its call returns.
    /// </summary>
    public void StartAgainWhileFollowing()
    {
        myRigidBody.constraints = RigidbodyConstraints.FreezeRotation;
        modelAnimator.SetTrigger("Run");

        SetFlyingPos();

        if (dependendFamilyMember != null)
        {
            dependendFamilyMember.StartAgainWhileFollowing();
            dependendFamilyMember = null;
        }
    }

    /// <summary>
    /// When canFly is false neither height setter changes targetModelYPos, so it stays 0.
    /// </summary>
    void SetFlyingPos()
    {
        if (canFly)
        {
            targetModelYPos = flyingModelYPos;
        }
    }

    void SetGroundedPos()
    {
        if (canFly)
        {
            targetModelYPos = normalModelYPos;
        }
    }

    /// <summary>
    /// Casts 2 units forward from a quarter of the collider's height above its bottom; a live enemy
    /// or a tree, other than this object, triggers a sidestep. A dead enemy or a clear path puts
    /// prevState back and forces Idle when the target is gone or has zero health.
    /// </summary>
    void CheckInFront()
    {
        Vector3 frontCheckPos = myCollider.bounds.center + new Vector3(0, -(myCollider.bounds.extents.y / 2), 0);
        RaycastHit hit;
        if (Physics.Raycast(frontCheckPos, transform.forward, out hit, 2))
        {
            if ((hit.transform.GetComponent<Enemy>() || hit.transform.CompareTag("Tree")) && hit.transform.gameObject != this.gameObject)
            {
                if (hit.transform.GetComponent<Enemy>())
                {
                    if (hit.transform.GetComponent<Enemy>().State != EnemyState.kEnemyDead)
                    {
                        ChangeDirection(hit);
                    }
                    else
                    {
                        // Assigned directly rather than through SetStateAndAnim; Idle and
                        // Attacking then get their trigger and grounded height again.
                        state = prevState;

                        if (state == FamilyMemberState.kFamilyMemberIdle)
                        {
                            SetStateAndAnim(state);
                            modelAnimator.SetTrigger("Idle");
                            SetGroundedPos();
                        }                            
                        else if (state == FamilyMemberState.kFamilyMemberAttacking)
                        {
                            SetStateAndAnim(state);
                            modelAnimator.SetTrigger("Attack");
                            SetGroundedPos();
                        }

                        if (targetTransform.gameObject.activeSelf)
                        {
                            if (targetTransform.GetComponent<Enemy>().IsHealthZero)
                            {
                                BecomeIdle(true);
                            }
                        }
                        else
                        {
                            BecomeIdle(true);
                        }
                    }
                }
                else
                {
                    ChangeDirection(hit);
                }
            }
        }
        else
        {
            if (state == FamilyMemberState.kFamilyMemberChangingDirection)
            {
                state = prevState;
            }
            else
            {
                // Unity's overloaded bool check also treats a destroyed target as missing.
                if (!targetTransform)
                {
                    return;
                }

                if (targetTransform.gameObject.activeSelf)
                {
                    if (targetTransform.GetComponent<Enemy>().IsHealthZero)
                    {
                        BecomeIdle(true);
                    }
                }
                else
                {
                    BecomeIdle(true);
                }
            }
        }
    }

    void ChangeDirection(RaycastHit hit)
    {
        // prevState is saved only on entering, so repeated calls during one sidestep keep the
        // state from before it.
        if (state != FamilyMemberState.kFamilyMemberChangingDirection)
        {
            prevState = state;
            state = FamilyMemberState.kFamilyMemberChangingDirection;
        }

        Vector3 hitObjectPos = myTransform.InverseTransformPoint(hit.transform.position);

        Vector3 newPos = Vector3.zero;

        // Positive local x puts the obstacle on this member's right, so the step goes left;
        // otherwise it goes right.
        if (hitObjectPos.x > 0)
        {
            // On the Left
            newPos = -myTransform.right;
        }
        else
        {
            // On the right
            newPos = myTransform.right;
        }

        // Lerp by deltaTime times 5 covers only that fraction of one unit, about 0.083 units per
        // call at 60 fps.
        myTransform.position = Vector3.Lerp(myTransform.position, myTransform.position + newPos, Time.deltaTime * 5);
    }

    /// <summary>
    /// The change to RunningBack is not forced, so from Attacking or Dead only the constraints,
    /// animation, height and icon change.
    /// </summary>
    void GoBackHome()
    {
        // Head back home
        myRigidBody.constraints = RigidbodyConstraints.FreezeRotation;
        myRigidBody.velocity = Vector3.zero;

        if (ignoreDirectionDelay > 0)
        {
            isIgnoringDirection = true;
            Invoke("StopIgnoringDirection", ignoreDirectionDelay);
        }

        SetStateAndAnim(FamilyMemberState.kFamilyMemberRunningBack);
        modelAnimator.SetTrigger("Run");
        SetFlyingPos();

        HideMapIcon();
    }

    void StopIgnoringDirection()
    {
        isIgnoringDirection = false;
    }

    public void HideMapIcon()
    {
        // mapItem is not cleared, but once destroyed Unity's null check reports it as null.
        if (mapItem != null)
        {
            mapItem.DestroyItem(true);
            Destroy(mapItem);
        }

        if (GetComponent<bl_MiniMapItem>() != null)
        {
            GetComponent<bl_MiniMapItem>().DestroyItem(true);
            Destroy(GetComponent<bl_MiniMapItem>());
        }
    }

    void CreateMiniMapItem()
    {
        // The icon is added only when both the prefab and the sprite are set; it is size 10, not
        // shown off screen and not interactive.
        if (miniMapGraphicPrefab != null && miniMapIcon != null)
        {
            mapItem = gameObject.AddComponent<bl_MiniMapItem>();

            mapItem.GraphicPrefab = miniMapGraphicPrefab;
            mapItem.Icon = miniMapIcon;
            mapItem.Size = 10;

            mapItem.OffScreen = false;
            mapItem.isInteractable = false;
            mapItem.BorderOffScreen = 0.01f;
            mapItem.OffScreenSize = 10;
            mapItem.m_Effect = ItemEffect.None;
        }
    }

    float GetMoveDownValue()
    {
        float moveDownValue = -1.0f;

        // -1 normally and -5 after more than a quarter second in the air.
        if (inAirTime > 0.25f)
        {
            moveDownValue = -5.0f;
        }

        return moveDownValue;
    }

    void UpdateAirTime()
    {
        if (!isGrounded)
        {
            inAirTime += Time.deltaTime;
        }
    }

    void BecomeIdleAfterDelay()
    {
        // A death since the first trigger keeps its animation.
        if (!isDead)
        {
            modelAnimator.SetTrigger("Idle");
        }
    }

    /// <summary>
    /// Does nothing when already Idle or Dead, so repeated calls schedule no extra delayed
    /// triggers. If SetStateAndAnim refuses the change, for example from Attacking without forcing,
    /// the Idle trigger, grounded height and FreezeAll still apply.
    /// </summary>
    public void BecomeIdle(bool isForced = false, bool isStart = false)
    {
        if (state != FamilyMemberState.kFamilyMemberIdle && state != FamilyMemberState.kFamilyMemberDead)
        {
            SetStateAndAnim(FamilyMemberState.kFamilyMemberIdle, isForced);
            modelAnimator.SetTrigger("Idle");
            SetGroundedPos();
            myRigidBody.constraints = RigidbodyConstraints.FreezeAll;

            Invoke("BecomeIdleAfterDelay", 0.25f);
        }
    }

    public void Unlock()
    {
        if (state == FamilyMemberState.kFamilyMemberIdle || state == FamilyMemberState.kFamilyMemberFree)
        {
            // canHelp and the saved friend flag both block a second pass, so a member is found
            // once.
            if (!canHelp && !Controller.IsFamilyFriend(familyNumber))
            {
                canHelp = true;
                UnlockOnly();

                // Reduce Speed at start (while following)
                normalSpeed = speed;
                // Example: speed 10 becomes 6 until the first freezing StopWhileFollowing puts 10
                // back.
                speed *= 0.6f;
                isStartingSpeedReduced = true;

                GameController.SharedController().soundManager.PlayClanFoundSound();
                GameController.SharedController().player.familyMembers.Add(this);
                GameController.SharedController().ShowAchNotification("你找到了一个氏族成员！", 20);

                // Follow player
                FollowPlayer();

                // Once saved, the next Start takes the follower branch for this member.
                Controller.MakeFamilyFriend(familyNumber);

                // The member stops 0.2 s after starting to follow, and this freeze is also what
                // restores the reduced speed.
                Invoke("StopWhileFollowing", 0.2f);

                speakSource.Play();
                HideMapIcon();
            }
        }
    }

    public void UnlockOnly()
    {
        CheckForQuestCompletion();
    }

    void CheckForQuestCompletion()
    {
    }

    /// <summary>
    /// On every fifth Update, casts down from the collider centre as far as the collider's full
    /// height; on terrain or water the member eases toward the ground normal, and otherwise pitch
    /// and roll reset to zero with yaw kept.
    /// </summary>
    void RotateOnSlope()
    {
        if (raycastCount % 5 == 0)
        {
            Ray checkRay = new Ray(myCollider.bounds.center, Vector3.down);
            RaycastHit aHit;
            if (Physics.Raycast(checkRay, out aHit, myCollider.bounds.extents.y * 2, GameController.SharedController().player.terrainLayer))
            {
                if (aHit.transform.tag.Equals("Terrain") || aHit.transform.tag.Equals("Water"))
                {
                    Quaternion newRot = Quaternion.FromToRotation(transform.up, aHit.normal) * myTransform.rotation;
                    newRot.eulerAngles = new Vector3(newRot.eulerAngles.x, newRot.eulerAngles.y, newRot.eulerAngles.z);

                    myTransform.rotation = Quaternion.Lerp(myTransform.rotation, newRot, Time.deltaTime * 2);
                }
                else
                {
                    this.myTransform.localEulerAngles = new Vector3(0, myTransform.localEulerAngles.y, 0);
                }
            }
            else
            {
                this.myTransform.localEulerAngles = new Vector3(0, myTransform.localEulerAngles.y, 0);
            }
        }

        raycastCount++;
    }

    /// <summary>
    /// Changes only the state; &amp;&amp; binds tighter than ||, so the test is (new, not Dead and
    /// not Attacking) or (forcing and not Dead). From Attacking a plain Idle request is refused and
    /// a forced one accepted, and from Dead nothing passes.
    /// </summary>
    void SetStateAndAnim(FamilyMemberState newState, bool isForcing = false)
    {
        if (state != newState && state != FamilyMemberState.kFamilyMemberDead && state != FamilyMemberState.kFamilyMemberAttacking || isForcing && state != FamilyMemberState.kFamilyMemberDead)
        {
            state = newState;
        }
    }

    /// <summary>
    /// Handler for GameController.MateKilled added by RegisterDelegate; it unsubscribes first, so
    /// it runs once per subscription, then forces Dead and records the death in saved progress.
    /// </summary>
    void KillMate()
    {
        UnRegisterDelegate();

        isDead = true;
        SetStateAndAnim(FamilyMemberState.kFamilyMemberDead, true);

        modelAnimator.SetTrigger("Dead");
        Controller.KillFamilyMember(familyNumber);
    }

    void UnRegisterDelegate()
    {
        GameController.SharedController().MateKilled -= KillMate;
    }

    /// <summary>
    /// The local offset (xPos, 0, -1) is scaled by half of placementDifference; at unit scale with
    /// placementDifference 20, member 1 lands 3 units left and 10 behind the player. The drop ray
    /// starts at height 200, has no layer mask and stops on the first collider it hits.
    /// </summary>
    void SetHelpingPosition()
    {
        float xPos = 0;
        switch (familyNumber)
        {
            // FamilyLeader
            case 1:
            {
                xPos = -0.3f;
            }
            break;

            // FamilyWife
            case 2:
            {
                xPos = -0.1f;
            }
            break;

            // Son
            case 3:
            {
                xPos = 0.1f;
            }
            break;

            // Daughter
            case 4:
            {
                xPos = 0.3f;
            }
            break;
        }

        Vector3 pos = GameController.SharedController().player.transform.TransformPoint(new Vector3(xPos, 0, -1) * GameController.SharedController().enemyGenerator.placementDifference * 0.5f);
        pos.y = 200;

        RaycastHit hit;
        if (Physics.Raycast(pos, Vector3.down, out hit))
        {
            myTransform.position = hit.point;
        }
    }

    /// <summary>
    /// Offsets follow the player's facing: xPos is multiplied by 10 to the side, and a positive
    /// zPosDiff is ahead of the player. Member 2 lands 20 units left and 30 ahead, and member 6
    /// lands 30 left and 10 ahead. The ray only hits the terrain layer.
    /// </summary>
    void PlaceAtBack(float yPos)
    {
        float xPos = 0;
        float zPosDiff = 0;
        switch (familyNumber)
        {
            case 6:
                {
                    xPos = -3;
                    zPosDiff = 10;
                }
                break;

            case 5:
                {
                    xPos = 3;
                    zPosDiff = 5;
                }
                break;

            case 4:
            {
                xPos = -4;
                zPosDiff = 0;
            }
            break;

            case 3:
            {
                xPos = 4;
                zPosDiff = 0;
            }
                break;

            case 2:
                {
                    xPos = -2;
                    zPosDiff = 30;
                }
                break;

            case 1:
                {
                    xPos = 2;
                    zPosDiff = 20;
                }
                break;
        }

        xPos *= 10;

        Transform playerTransform = GameController.SharedController().player.transform;

        Vector3 pos = (playerTransform.position + (playerTransform.forward * zPosDiff) + (playerTransform.right * xPos));
        pos.y = yPos;

        RaycastHit hit;
        if (Physics.Raycast(pos, Vector3.down, out hit, Mathf.Infinity, GameController.SharedController().player.terrainLayer))
        {
            myTransform.position = hit.point;
        }
    }

    /// <summary>
    /// Members 1 to 4 go 1 and 4 units left or 2 and 4 units right, and zPosDiff ahead; the drop
    /// ray has no layer mask.
    /// </summary>
    void PlaceInFront(float zPosDiff, float yPos)
    {
        float xPos = 0;
        switch (familyNumber)
        {
            case 1:
                {
                    xPos = -1f;
                }
                break;

            case 2:
                {
                    xPos = -4f;
                }
                break;

            case 3:
                {
                    xPos = 2f;
                }
                break;

            case 4:
                {
                    xPos = 4f;
                }
                break;
        }

        Transform playerTransform = GameController.SharedController().player.transform;

        Vector3 pos = (playerTransform.position + (playerTransform.forward * zPosDiff) + (playerTransform.right * xPos));
        pos.y = yPos;

        RaycastHit hit;
        if (Physics.Raycast(pos, Vector3.down, out hit))
        {
            myTransform.position = hit.point;
        }
    }

    // Interface Method
    public void FollowPlayer()
    {
        // Returns early when Dead or already following, so the move and Run trigger happen once
        // per entry into Follow.
        if (state == FamilyMemberState.kFamilyMemberDead || state == FamilyMemberState.kFamilyMemberFollow)
        {
            return;
        }

        state = FamilyMemberState.kFamilyMemberFollow;
        targetDirection = GameController.SharedController().player.transform.position;

        if (myTransform == null)
        {
            myTransform = transform;
        }

        if (modelAnimator == null)
        {
            modelAnimator = model.GetComponent<Animator>();
        }

        if (myRigidBody == null)
        {
            myRigidBody = GetComponent<Rigidbody>();
        }

        if (myCollider == null)
        {
            myCollider = GetComponent<Collider>();
        }

        float distance = Vector3.Distance(myTransform.position, targetDirection);

        // A member more than 20 units away is moved near the player only when no camera is
        // rendering it, so the jump is never seen; the ray then starts 500 above the player's
        // height.
        if (distance > 20)
        {
            // Spawn other workers in the player's back or side
            Renderer renderer = GetComponentInChildren<Renderer>();
            if (renderer && !renderer.isVisible)
            {
                Vector3 pos = GameController.SharedController().player.transform.position;
                PlaceAtBack(pos.y + 500);
            }
        }

        modelAnimator.SetTrigger("Run");
        myRigidBody.constraints = RigidbodyConstraints.FreezeRotation;
    }

    public void Hunt()
    {
    }

    public void Stay()
    {
        BecomeIdle();    // Stay at the same place, do nothing else
    }

    public void ReturnBack()
    {
        // Acts only while helping; FixedUpdate calls it after an attack ends, and the 30-second
        // Invoke started in the attacking state also calls it.
        if (isHelping)
        {
            isHelping = false;
            FollowPlayer();
        }
    }

    /// <summary>
    /// Accepts only when helpful, able to help, and Idle, RunningBack or Follow. Returns true only
    /// when the member was far away and unseen and was moved with SetHelpingPosition; a refusal and
    /// a normal start both return false.
    /// </summary>
    public bool Help(float pChangeVal, Vector3 direction, Transform myTarget)
    {
        if (!isHelpful)
        {
            return false;
        }

        bool bug = false;
        if (canHelp)
        {
            if (state == FamilyMemberState.kFamilyMemberIdle || state == FamilyMemberState.kFamilyMemberRunningBack || state == FamilyMemberState.kFamilyMemberFollow)
            {
                myRigidBody.constraints = RigidbodyConstraints.FreezeRotation;

                // Taking the absolute value keeps the aim point on the side that the offset's +1 z
                // axis points to.
                pChangeVal = Mathf.Abs(pChangeVal);

                posChangeVal = pChangeVal;

                float distance = Vector3.Distance(myTransform.position, GameController.SharedController().player.transform.position);
                if (distance > 20)
                {
                    if (childRenderer && !childRenderer.isVisible)
                    {
                        bug = true;
                        SetHelpingPosition();
                    }
                }

                targetDirection = direction;
                targetTransform = myTarget;

                // Not forced; from Idle, RunningBack or Follow this change always succeeds.
                SetStateAndAnim(FamilyMemberState.kFamilyMemberRunning);
                modelAnimator.SetTrigger("Run");
                SetFlyingPos();

                isHelping = true;
                canReturnBack = true;
            }
        }

        return bug;
    }

    public void ApplyDamage()
    {
    }

    public void RegisterDelegate()
    {
        // Unsubscribing first means repeated calls leave exactly one handler.
        UnRegisterDelegate();
        GameController.SharedController().MateKilled += KillMate;
    }

    public void UpdateTexture()
    {
    }

    public void UpdateTatoo()
    {
    }

    /// <summary>
    /// For friends only, places the member 2 units ahead of the player; member 1 also faces the
    /// player, gets a FamilyBirth component, and disables this script, which stops Update and
    /// FixedUpdate.
    /// </summary>
    public void PlaceInfrontOfPlayer()
    {
        if (Controller.IsFamilyMemberUnlocked(familyNumber) && Controller.IsFamilyFriend(familyNumber))
        {
            Vector3 pos = GameController.SharedController().player.transform.position;
            PlaceInFront(2, pos.y + 15);

            if (familyNumber == 1)
            {
                isGivingBirth = true;

                myTransform.LookAt(GameController.SharedController().player.transform);

                FamilyBirth fb = gameObject.AddComponent<FamilyBirth>();
                fb.Init(modelAnimator, myRigidBody);

                this.enabled = false;
            }
        }
    }

    public void StopBirth()
    {
        // Only clears the flag; it does not re-enable this component.
        isGivingBirth = false;
    }

    public void Howl()
    {
        // Ignored during birth; while isHowling is set, the follow triggers neither stop nor
        // restart the member.
        if (!isGivingBirth)
        {
            isHowling = true;
            modelAnimator.SetTrigger("Howl");
        }
    }

    public void StopHowling()
    {
        if (!isGivingBirth)
        {
            isHowling = false;
            modelAnimator.SetTrigger("Idle");
        }
    }

    public bool CanBeAttacked()
    {
        // Only locked or dead members are excluded; the member need not have been found yet.
        return Controller.IsFamilyMemberUnlocked(familyNumber) && !isDead;
    }
}
