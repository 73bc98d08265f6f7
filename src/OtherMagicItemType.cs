// The other magic items the player collects (OtherMagicItem, OtherMagicUIItem).
public enum OtherMagicItemType
{
	kCauldronBlue,
	kClawRed,
	kFeatherGreen,
	kSeedsPurple
}
