// The game's shared states and kinds, and two tuning values.
public static class Constants
{
	// Enemies and hazards do damage; false makes them harmless (Enemy.Init sets their damage to 0).
	public const bool canAttack = true;

	// Enemy.Reset raises an enemy's maxHealth by this once: 80 becomes 120.
	public const float maxHealthMult = 1.5f;

	// A primary boss, or one fought again as a super boss (EnemyBoss).
	public enum BossCategory
	{
		kBossNormal,
		kBossSuper
	}

	public enum CameraState
	{
		kCameraStarting,
		kCameraRotating,
		kCameraBack,
		kCameraTop
	}

	public enum EnemyBossType
	{
		kBossNone,
		kBossSpider
	}

	// Free (the first, so a new enemy starts in it) is the pooled state.
	public enum EnemyState
	{
		kEnemyFree,
		kEnemyIdle,
		kEnemyRunning,
		kEnemyChangingDirection,
		kEnemeyChangingForcedDirection,
		kEnemyAttacking,
		kEnemyRunAway,
		kEnemyDead,
		kEnemyEaten
	}

	public enum EnemyType
	{
		kEnemyNone
	}

	public enum ExtraType
	{
		kExtraNone,
		kExtraMate
	}

	public enum GameModeType
	{
		kOffline,
		kOnline
	}

	public enum GameState
	{
		kGameStateNotStarted,
		kGameStateStarted,
		kGameStatePaused,
		kGameStateEnded
	}

	public enum GameType
	{
		kGameTypeAdventures,
		kGameTypeBattles
	}

	public enum HelpState
	{
		kHelpOn,
		kHelpNoFamily,
		kHelpNoEnemy
	}

	public enum MagicType
	{
		kInvincibility,
		kIceBall,
		kFireball,
		kLightening,
		kHealth,
		kPoison,
		kPlasma,
		kSuper
	}

	public enum PlayerState
	{
		kPlayerIdle,
		kPlayerWalking,
		kPlayerRunning,
		kPlayerJumping,
		kPlayerJumpingUp,
		kPlayerJumpingDown,
		kPlayerAttacking,
		kBreathFire,
		kPlayerTakingDamage,
		kPlayerDead
	}

	public enum Quality
	{
		kQualityHigh
	}

	public enum FamilyMemberState
	{
		kFamilyMemberFree,
		kFamilyMemberIdle,
		kFamilyMemberFollow,
		kFamilyMemberRunning,
		kFamilyMemberRunningBack,
		kFamilyMemberChangingDirection,
		kFamilyMemberAttacking,
		kFamilyMemberDead
	}
}
