/*
 * Shows a lock over a UI image until a given boss variant has been killed. Kills are stored in
 * PlayerPrefs under one key per boss type and super flag.
 */
using UnityEngine;

[RequireComponent(typeof(UnityEngine.UI.Image))]
public class OfflineBossItem : MonoBehaviour
{
	private const string offlineBossItemKey = "offlineBossItemKey";

	public GameObject lockObj;

	public BossType bossType;

	public bool isSuper;

	public int enemyNumber;

	private void OnEnable()
	{
		// The lock object is shown until this boss variant is recorded as killed.
		this.lockObj.SetActive(!OfflineBossItem.IsBossKilled(this.bossType, this.isSuper));
		this.UpdateChildSprite();
	}

	/// <summary>
	/// The base does nothing; subclasses override it to refresh their child sprite each time the
	/// item is enabled.
	/// </summary>
	protected virtual void UpdateChildSprite()
	{
	}

	public static void KillBoss(BossType bossType, bool isSuper)
	{
		// The key joins the prefix, the boss type's name, an underscore and "True" or "False".
		// IsBossKilled treats any nonzero stored value as killed.
		PlayerPrefs.SetInt("offlineBossItemKey" + bossType + "_" + isSuper, 1212);
		PlayerPrefs.Save();
	}

	public static bool IsBossKilled(BossType bossType, bool isSuper)
	{
		return PlayerPrefs.GetInt("offlineBossItemKey" + bossType + "_" + isSuper, 0) != 0;
	}
}
