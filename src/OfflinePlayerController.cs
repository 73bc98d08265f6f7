/*
 * Bridges a locally controlled player to its PlayerActions component. Start subscribes to the
 * KTPlayer's gameplay events, the main camera's KTCamera rotation event and the shared
 * GameController's move event, and each handler forwards to PlayerActions on the same GameObject.
 * Attack and the offensive spells also resolve hits: they damage each Enemy found among the hit
 * colliders unless that enemy is already in kEnemyDead. The spell handlers start the effect first
 * and then store a callback that PlayerActions calls with the hit colliders and a damage value.
 * OnDestroy removes every subscription made in Start and cancels pending Invoke calls.
 */
using UnityEngine;

public class OfflinePlayerController : MonoBehaviour
{
    private KTPlayer player;
    private PlayerActions playerActions;

    /// <summary>
    /// The delegates added here point at this instance, so each one is paired with a removal in
    /// OnDestroy; without that pairing the publishers would keep calling into this component after
    /// it is destroyed.
    /// </summary>
    void Start()
    {
        playerActions = GetComponent<PlayerActions>();
        player = GetComponent<KTPlayer>();

        player.onDeath += PlayerDeath;
        player.onJump += Jump;
        player.onAttack += Attack;
        player.onMagicInvincible += MagicInvincible;
        player.onMagicLightening += MagicLightening;
        player.onMagicFireball += MagicFireBall;
        player.onMagicFrostBall += MagicFrostBall;
        player.onMagicHealth += MagicHealth;
        player.onMagicPoison += MagicPoison;
        player.onMagicPlasma += MagicPlasma;
        player.onMagicSuper += MagicSuper;
        player.onStartDrink += StartDrink;
        player.onEndDrink += EndDrink;
        player.onStartFeetBurn += OnStartFeetBurn;
        player.onEndFeetBurn += OnEndFeetBurn;
        player.onStartHighFly += OnStartHighFly;
        player.onEndHighFly += OnEndHighFly;

        KTCamera kTCamera = Camera.main.GetComponent<KTCamera>();
        kTCamera.onCameraRotationComplete += CameraRotationComplete;

        GameController controller = GameController.SharedController();
        controller.onMove += Move;

        // Material and tattoo are applied 0.01 s later by name rather than here. Renaming
        // SetupMaterialAndTatoo silently breaks this string, and the CancelInvoke in OnDestroy
        // drops the call if the object goes first.
        Invoke("SetupMaterialAndTatoo", 0.01f);
    }

    void OnDestroy()
    {
        // This uses Unity's overloaded null check, so the KTPlayer's events are only detached if
        // it has not already been destroyed during teardown.
        if (player)
        {
            player.onDeath -= PlayerDeath;
            player.onJump -= Jump;
            player.onAttack -= Attack;
            player.onMagicInvincible -= MagicInvincible;
            player.onMagicLightening -= MagicLightening;
            player.onMagicFireball -= MagicFireBall;
            player.onMagicFrostBall -= MagicFrostBall;
            player.onStartDrink -= StartDrink;
            player.onEndDrink -= EndDrink;
            player.onStartFeetBurn -= OnStartFeetBurn;
            player.onEndFeetBurn -= OnEndFeetBurn;
            player.onStartHighFly -= OnStartHighFly;
            player.onEndHighFly -= OnEndHighFly;
            player.onMagicHealth -= MagicHealth;
            player.onMagicPoison -= MagicPoison;
            player.onMagicPlasma -= MagicPlasma;
            player.onMagicSuper -= MagicSuper;
        }
        // The main camera can be gone at teardown, so the rotation handler is only removed while
        // it still exists.
        if (Camera.main)
        {
            KTCamera kTCamera = Camera.main.GetComponent<KTCamera>();
            kTCamera.onCameraRotationComplete -= CameraRotationComplete;
        }
        GameController controller = GameController.SharedController();
        controller.onMove -= Move;
        // Stops both the pending SetupMaterialAndTatoo call and any ApplyDamageToSelf repetition
        // left running from a feet burn.
        CancelInvoke();
    }

    void Move(Vector2 moveVector)
    {
        playerActions.Move(moveVector);
    }

    void CameraRotationComplete()
    {
        playerActions.CameraRotationComplete();
    }

    void PlayerDeath(int killingId)
    {
        // The handler detaches itself first, so a repeated death event does nothing here; removing
        // it again in OnDestroy is then a no-op.
        player.onDeath -= PlayerDeath;
        playerActions.PlayerDeath();
    }

    void Jump()
    {
        playerActions.Jump();
    }

    /// <summary>
    /// PlayerActions.Attack returns the colliders hit by this swing. Each one carrying an Enemy
    /// that is not dead takes the player's current damageValue, colliders without an Enemy are
    /// ignored, and an empty array skips the loop.
    /// </summary>
    void Attack()
    {
        Collider[] hitColliders = playerActions.Attack();
        if (hitColliders.Length > 0)
        {
            for (int i = 0; i < hitColliders.Length; i++)
            {
                if (hitColliders[i].gameObject.GetComponent<Enemy>())
                {
                    Enemy enemy = hitColliders[i].gameObject.GetComponent<Enemy>();
                    if (enemy.State != Constants.EnemyState.kEnemyDead)
                    {
                        int damage = player.damageValue;
                        enemy.ApplyDamage(damage, -1);
                    }
                }
            }
        }
    }

    void MagicInvincible()
    {
        // The cost grows with stamina and is truncated to an int: stamina 5 gives 4 + 2.5 = 6.5,
        // which becomes 6.
        int healthCostStaminaRequired = (int)(4 + Controller.GetStaminaPoints() * 0.5F);
        playerActions.MagicInvincible(healthCostStaminaRequired);
    }

    void MagicLightening()
    {
        // Damage scales with stamina by a quarter and is truncated: damageValue 20 and stamina 3
        // give 20 × 3 × 0.25 = 15.
        int damage = (int)(player.damageValue * Controller.GetStaminaPoints() * 0.25F);
        playerActions.MagicLightening(damage);
        // The callback is assigned rather than added, so the latest cast's handler is the one
        // stored. It applies the dmgVal that PlayerActions passes back, not the local damage.
        playerActions.onApplyThunderEffect = ((hitColliders, dmgVal) =>
        {
            if (hitColliders.Length > 0)
            {
                for (int i = 0; i < hitColliders.Length; i++)
                {
                    if (hitColliders[i].gameObject.GetComponent<Enemy>())
                    {
                        Enemy enemy = hitColliders[i].gameObject.GetComponent<Enemy>();
                        if (enemy.State != Constants.EnemyState.kEnemyDead)
                        {
                            enemy.ApplyDamage(dmgVal, -1);
                        }
                    }
                }
            }
        });
    }

    void MagicFireBall()
    {
        playerActions.MagicFireBall(player.damageValue);
        // This is the same callback pattern as lightning, with the player's unscaled damageValue
        // handed to the spell.
        playerActions.onApplyFireBallEffect = ((hitColliders, dmgVal) =>
        {
            if (hitColliders.Length > 0)
            {
                for (int i = 0; i < hitColliders.Length; i++)
                {
                    if (hitColliders[i].gameObject.GetComponent<Enemy>())
                    {
                        Enemy enemy = hitColliders[i].gameObject.GetComponent<Enemy>();
                        if (enemy.State != Constants.EnemyState.kEnemyDead)
                        {
                            enemy.ApplyDamage(dmgVal, -1);
                        }
                    }
                }
            }
        });
    }

    void MagicFrostBall()
    {
        playerActions.MagicFrostBall(player.damageValue);
        playerActions.onApplyFrostBallEffect = ((hitColliders, dmgVal) =>
        {
            if (hitColliders.Length > 0)
            {
                for (int i = 0; i < hitColliders.Length; i++)
                {
                    if (hitColliders[i].gameObject.GetComponent<Enemy>())
                    {
                        Enemy enemy = hitColliders[i].gameObject.GetComponent<Enemy>();
                        if (enemy.State != Constants.EnemyState.kEnemyDead)
                        {
                            enemy.ApplyDamage(dmgVal, -1);
                        }
                    }
                }
            }
        });
    }

    void MagicHealth()
    {
        playerActions.MagicHealth();
    }

    void MagicPoison()
    {
        playerActions.MagicPoison(player.damageValue);
        // Unlike the ball spells, this callback receives a single collider per call, so hits
        // arrive one at a time.
        playerActions.onApplyPoisonMagicEffect = ((hitCollider, dmgVal) =>
        {
            if (hitCollider.gameObject.GetComponent<Enemy>())
            {
                Enemy enemy = hitCollider.gameObject.GetComponent<Enemy>();
                if (enemy.State != Constants.EnemyState.kEnemyDead)
                {
                    enemy.ApplyDamage(dmgVal, -1);
                }
            }
        });
    }

    void MagicPlasma()
    {
        playerActions.MagicPlasma(player.damageValue);
        playerActions.onApplyPlasmaMagicEffect = ((hitCollider, dmgVal) =>
        {
            if (hitCollider.gameObject.GetComponent<Enemy>())
            {
                Enemy enemy = hitCollider.gameObject.GetComponent<Enemy>();
                if (enemy.State != Constants.EnemyState.kEnemyDead)
                {
                    enemy.ApplyDamage(dmgVal, -1);
                }
            }
        });
    }

    void MagicSuper()
    {
        playerActions.MagicSuper(player.damageValue);
        playerActions.onApplySuperMagicEffect = ((hitCollider, dmgVal) =>
        {
            if (hitCollider.gameObject.GetComponent<Enemy>())
            {
                Enemy enemy = hitCollider.gameObject.GetComponent<Enemy>();
                if (enemy.State != Constants.EnemyState.kEnemyDead)
                {
                    enemy.ApplyDamage(dmgVal, -1);
                }
            }
        });
    }

    /// <summary>
    /// Reads the stored texture and tattoo indices from Controller with argument 0 and applies them
    /// to the KTPlayer. It is reached only through the delayed Invoke in Start.
    /// </summary>
    void SetupMaterialAndTatoo()
    {
        int materialIndex = Controller.GetTextureIndex(0);
        int tatooIndex = Controller.GetTatooIndex(0);
        player.UpdateMaterial(materialIndex);
        player.UpdateTatoo(tatooIndex);
    }

    void StartDrink(bool canPlayEatSound)
    {
        playerActions.StartDrink(canPlayEatSound);
    }

    void EndDrink()
    {
        playerActions.EndDrink();
    }

    void OnStartFeetBurn()
    {
        playerActions.StartFeetSmoke();
        // The first tick comes 2 s after the burn starts, then one every 2 s until OnEndFeetBurn
        // or OnDestroy cancels it.
        InvokeRepeating("ApplyDamageToSelf", 2f, 2f);
    }

    void OnEndFeetBurn()
    {
        CancelInvoke("ApplyDamageToSelf");
        playerActions.EndFeetSmoke();
    }

    void ApplyDamageToSelf()
    {
        // Self-damage is a quarter of the player's own damageValue, truncated: 10 gives 2.5, which
        // becomes 2, and any value below 4 gives 0.
        int dmgVal = (int)(player.damageValue * 0.25f);
        player.ApplyDamage(dmgVal, false, false);
    }

    void OnStartHighFly()
    {
        playerActions.StartHighFly(false);
    }

    void OnEndHighFly()
    {
        playerActions.EndHighFly();
    }
}
