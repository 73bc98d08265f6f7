using UnityEngine;

// The player's progress and settings. Everything that lasts is kept in PlayerPrefs (through
// KTPlayerPrefs), so it survives a restart; the static fields hold the current session.
public static class Controller
{
	public static Constants.GameModeType gameModeType = Constants.GameModeType.kOffline;
	public static bool isBattlesMode;
	public static bool isProVersion;
	// The story chapter the cut scene plays next, saved so it waits across a restart.
	public static int cutSceneStoryNumber { get { return KTPlayerPrefs.GetInt("CutSceneStory"); } set { KTPlayerPrefs.SetInt("CutSceneStory", value); } }
	public static string mainCharacter = "T-Rex";
	public static string gameTitleMenu = string.Empty;
	public static string appleId = string.Empty;
	public static string googlePackageName = string.Empty;
	public static bool shouldSwitchToUpgrades;
	public static int adventureNumber = 1;

	static readonly BossType[] bossTypes = { BossType.kBoss1, BossType.kBoss2, BossType.kBoss3 };
	static readonly BossType[] clanTypes = { BossType.kClan1, BossType.kClan2, BossType.kClan3 };
	static int attackType;

	// Loads what the session needs: a purchased removal of ads makes this the pro version.
	public static void Init()
	{
		isProVersion = KTPlayerPrefs.GetInt("RemoveAds") == 1;
	}

	public static Constants.GameType GetGameType()
	{
		return isBattlesMode ? Constants.GameType.kGameTypeBattles : Constants.GameType.kGameTypeAdventures;
	}

	#region Points and levels
	// Spendable points, shown in the menu and the shop.
	public static int GetCurrency()
	{
		return KTPlayerPrefs.GetInt("Currency");
	}

	// Points earned in all; spending never lowers them, so the level never falls.
	public static int GetTotalCurrency()
	{
		return KTPlayerPrefs.GetInt("TotalCurrency");
	}

	public static void UpdateCurrency(int value)
	{
		KTPlayerPrefs.SetInt("Currency", GetCurrency() + value);
		if (value > 0)
		{
			KTPlayerPrefs.SetInt("TotalCurrency", GetTotalCurrency() + value);
		}
	}

	// Level L begins at 500 * L * (L - 1) points: each level needs 1000 more than the one before
	// (level 1 at 0, 2 at 1000, 3 at 3000, 4 at 6000).
	static long LevelStart(int level)
	{
		return 500L * level * (level - 1);
	}

	public static int GetLevel()
	{
		int total = GetTotalCurrency();
		int level = 1;
		while (LevelStart(level + 1) <= total)
		{
			level++;
		}
		return level;
	}

	public static int GetCurrentLevelValue()
	{
		return (int)LevelStart(GetLevel());
	}

	public static int GetNextLevelValue()
	{
		return (int)LevelStart(GetLevel() + 1);
	}

	// The player's health: 100 at level 1, 10 more each level.
	public static int GetStrength()
	{
		return 100 + 10 * (GetLevel() - 1);
	}

	// The player's damage: 20 at level 1, 5 more each level (KTPlayer caps it at 200 on start).
	public static int GetAttack()
	{
		return 20 + 5 * (GetLevel() - 1);
	}

	// Speed grows with the level as the player's size does: 1 at level 1, 0.0125 more each level,
	// at most 1.25.
	public static float GetSpeed()
	{
		float speed = 1f + (GetLevel() - 1) * 0.0125f;
		return speed > 1.25f ? 1.25f : speed;
	}

	// Magic strength: 8 at level 1, one more every second level.
	public static int GetStaminaPoints()
	{
		return 8 + (GetLevel() - 1) / 2;
	}
	#endregion

	#region Unlocks
	public static void UnlockBook(BookType type)
	{
		KTPlayerPrefs.SetInt("Book_" + type, 1);
	}

	public static bool IsBookUnlocked(BookType type)
	{
		return KTPlayerPrefs.GetInt("Book_" + type) == 1;
	}

	public static void UnlockGem(GemType type)
	{
		KTPlayerPrefs.SetInt("Gem_" + type, 1);
	}

	public static bool IsGemUnlocked(GemType type)
	{
		return KTPlayerPrefs.GetInt("Gem_" + type) == 1;
	}

	public static void UnlockKey(KeyType type)
	{
		KTPlayerPrefs.SetInt("Key_" + type, 1);
	}

	public static bool IsKeyUnlocked(KeyType type)
	{
		return KTPlayerPrefs.GetInt("Key_" + type) == 1;
	}

	public static void UnlockPotion(PotionType type)
	{
		KTPlayerPrefs.SetInt("Potion_" + type, 1);
	}

	public static bool IsPotionUnlocked(PotionType type)
	{
		return KTPlayerPrefs.GetInt("Potion_" + type) == 1;
	}

	public static void UnlockOtherMagicItem(OtherMagicItemType type)
	{
		KTPlayerPrefs.SetInt("OtherMagicItem_" + type, 1);
	}

	public static bool IsOtherMagicItemUnlocked(OtherMagicItemType type)
	{
		return KTPlayerPrefs.GetInt("OtherMagicItem_" + type) == 1;
	}

	// Every book, potion and other magic item is collected (keys and gems are not magic items).
	public static bool AreAllMagicItemsCollected()
	{
		foreach (BookType type in System.Enum.GetValues(typeof(BookType)))
		{
			if (!IsBookUnlocked(type))
				return false;
		}
		foreach (PotionType type in System.Enum.GetValues(typeof(PotionType)))
		{
			if (!IsPotionUnlocked(type))
				return false;
		}
		foreach (OtherMagicItemType type in System.Enum.GetValues(typeof(OtherMagicItemType)))
		{
			if (!IsOtherMagicItemUnlocked(type))
				return false;
		}
		return true;
	}

	public static void UnlockSpawnPoint(int spawnPointNumber)
	{
		KTPlayerPrefs.SetInt("SpawnPoint_" + spawnPointNumber, 1);
	}

	public static void UnlockAdventure(int number)
	{
		KTPlayerPrefs.SetInt("Adventure_" + number, 1);
	}

	public static void SetAventureStars(int number, int stars)
	{
		KTPlayerPrefs.SetInt("AdventureStars_" + number, stars);
	}
	#endregion

	#region Bosses and clans
	// Kills are the ones OfflineBossItem records: the primary bosses plain and as super bosses,
	// and each enemy clan as its clan boss.
	static bool AreAllKilled(BossType[] types, bool isSuper)
	{
		foreach (BossType type in types)
		{
			if (!OfflineBossItem.IsBossKilled(type, isSuper))
				return false;
		}
		return true;
	}

	public static bool AreAllBossesDefeated()
	{
		return AreAllKilled(bossTypes, false);
	}

	public static bool AreAllSuperBossesDefeated()
	{
		return AreAllKilled(bossTypes, true);
	}

	public static bool AreAllEnemyClansDefeated()
	{
		return AreAllKilled(clanTypes, false);
	}

	// Records enemy clan clanNumber (1 to 3, the clan of BossType.kClan<n>) as killed and tells
	// whether every clan is now killed.
	public static bool KillEnemyClan(int clanNumber)
	{
		OfflineBossItem.KillBoss(clanTypes[clanNumber - 1], false);
		return AreAllEnemyClansDefeated();
	}

	public static bool IsEnemyClanKilled(int clanNumber)
	{
		return OfflineBossItem.IsBossKilled(clanTypes[clanNumber - 1], false);
	}

	// Clears every kill that OfflineBossItem recorded, plain and super, and every boss unlock
	// (GameOverUI unlocks the spider boss again right after).
	public static void ResetAllBosses()
	{
		foreach (BossType type in System.Enum.GetValues(typeof(BossType)))
		{
			PlayerPrefs.SetInt("offlineBossItemKey" + type + "_" + false, 0);
			PlayerPrefs.SetInt("offlineBossItemKey" + type + "_" + true, 0);
		}
		foreach (Constants.EnemyBossType type in System.Enum.GetValues(typeof(Constants.EnemyBossType)))
		{
			PlayerPrefs.SetInt("UnlockBoss_" + type, 0);
		}
		PlayerPrefs.Save();
	}

	public static void SetUnlockBoss(Constants.EnemyBossType bossType)
	{
		KTPlayerPrefs.SetInt("UnlockBoss_" + bossType, 1);
	}
	#endregion

	#region Family
	// No caller unlocks a family member, so every one is unlocked: one not yet found shows on the
	// mini map until the player finds it.
	public static bool IsFamilyMemberUnlocked(int familyNumber)
	{
		return true;
	}

	public static bool IsFamilyFriend(int familyNumber)
	{
		return KTPlayerPrefs.GetInt("FamilyFriend_" + familyNumber) == 1;
	}

	public static void MakeFamilyFriend(int familyNumber)
	{
		KTPlayerPrefs.SetInt("FamilyFriend_" + familyNumber, 1);
	}

	public static void KillFamilyMember(int familyNumber)
	{
		KTPlayerPrefs.SetInt("FamilyKilled_" + familyNumber, 1);
	}

	public static bool IsFamilyMemberKilled(int familyNumber)
	{
		return KTPlayerPrefs.GetInt("FamilyKilled_" + familyNumber) == 1;
	}
	#endregion

	#region Settings and identity
	public static string GetUserName()
	{
		return PlayerPrefs.GetString("UserName", "Player");
	}

	public static void SetUserName(string name)
	{
		PlayerPrefs.SetString("UserName", name);
		PlayerPrefs.Save();
	}

	// Sound effects volume, 0 to 1 (the sound settings save it under "SFXValue").
	public static float GetSFXValue()
	{
		return PlayerPrefs.GetFloat("SFXValue", 1f);
	}

	public static Constants.Quality GetQuality()
	{
		return (Constants.Quality)KTPlayerPrefs.GetInt("Quality", (int)Constants.Quality.kQualityHigh);
	}

	public static void SetQuality(Constants.Quality quality)
	{
		KTPlayerPrefs.SetInt("Quality", (int)quality);
	}

	// The saved skin material and tattoo of character i (0 until the character editor saves one).
	public static int GetTextureIndex(int character)
	{
		return KTPlayerPrefs.GetInt("TextureIndex_" + character);
	}

	public static int GetTatooIndex(int character)
	{
		return KTPlayerPrefs.GetInt("TatooIndex_" + character);
	}

	public static void SetTextureIndex(int character, int index)
	{
		KTPlayerPrefs.SetInt("TextureIndex_" + character, index);
	}

	public static void SetTatooIndex(int character, int index)
	{
		KTPlayerPrefs.SetInt("TatooIndex_" + character, index);
	}

	// A random start (or idle) sound of count.
	public static int GetStartClipIndex(int count)
	{
		return Random.Range(0, count);
	}

	// Each attack moves to the next attack sound.
	public static void SetPlayerAttackType()
	{
		attackType++;
	}

	public static int GetAttackClipIndex(int count)
	{
		return attackType % count;
	}

	// Points a rewarded video pays: 1000 for the first, 1000 more for each one watched.
	public static int GetRewardVideoValue()
	{
		return 1000 * (KTPlayerPrefs.GetInt("RewardVideoCount") + 1);
	}

	public static void UpdateRewardVideoValue()
	{
		KTPlayerPrefs.SetInt("RewardVideoCount", KTPlayerPrefs.GetInt("RewardVideoCount") + 1);
	}

	public static void UpdateRestartCount()
	{
		KTPlayerPrefs.SetInt("RestartCount", KTPlayerPrefs.GetInt("RestartCount") + 1);
	}

	public static void PurchaseRemoveAds()
	{
		KTPlayerPrefs.SetInt("RemoveAds", 1);
		isProVersion = true;
	}

	// Where the player last died.
	public static void SetDeathPosition(Vector3 position)
	{
		PlayerPrefs.SetFloat("DeathPositionX", position.x);
		PlayerPrefs.SetFloat("DeathPositionY", position.y);
		PlayerPrefs.SetFloat("DeathPositionZ", position.z);
		PlayerPrefs.Save();
	}
	#endregion
}
