// What a nymph gives when picked up.
public enum PickUpType
{
	kPotion,
	kKey,
	kPoints
}
