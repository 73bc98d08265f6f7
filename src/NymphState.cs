// A nymph moves idle -> kBlowPetals -> kFly; a new one is idle.
public enum NymphState
{
	kIdle,
	kBlowPetals,
	kFly
}
