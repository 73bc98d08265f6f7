// The potions a nymph gives (Nymph).
public enum PotionType
{
	kBlack,
	kBlue,
	kGreen,
	kRed
}
