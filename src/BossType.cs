// The offline bosses that BossAndClanController places and OfflineBossItem records: the primary
// bosses (also fought again as super bosses) and the bosses of the enemy clans.
public enum BossType
{
	kBoss1,
	kBoss2,
	kBoss3,
	kClan1,
	kClan2,
	kClan3
}
