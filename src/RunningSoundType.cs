// Where the player runs, which picks the running sound (KTPlayer.PlayRunningSound).
public enum RunningSoundType
{
	kRunningOnLand,
	kRunningOnWater,
	kRunningInAir
}
