// The keys a nymph gives (Nymph, KeyItemUI).
public enum KeyType
{
	kBlue,
	kGold,
	kGreen,
	kSilver
}
