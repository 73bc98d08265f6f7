/*
 * Links an Enemy's death to a saved boss record. Init subscribes to onDeath and hides the object
 * if this boss type and super flag are already recorded. On death, the kill is recorded, feedback
 * is shown and OnKilledGiant is raised.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Enemy))]
public class GiantBossKill : MonoBehaviour {

    public Action<GiantBossKill> OnKilledGiant;

    public BossType bossType;
    public bool isSuper;

    private void OnDestroy()
    {
        // Clearing the delegate drops every listener when the object is destroyed.
        OnKilledGiant = null;
    }

    public void Init()
    {
        Enemy enemy = GetComponent<Enemy>();
        enemy.onDeath += OnDeath;
        if (OfflineBossItem.IsBossKilled(bossType, isSuper))
        {
            gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        Enemy enemy = GetComponent<Enemy>();
        // Nothing re-subscribes on enable, so Init must run again after a re-enable. Hiding inside
        // Init also fires this, removing the subscription just added.
        enemy.onDeath -= OnDeath;
    }

    private void OnDeath(Enemy enemy)
    {
        OfflineBossItem.KillBoss(bossType, isSuper);

        GameController.SharedController().soundManager.PlayBossDefeatSound();
        GameController.SharedController().ShowAchNotification("你打败了一个老板！！", 20);
        if (OnKilledGiant != null)
        {
            OnKilledGiant(this);
        }
    }

}
