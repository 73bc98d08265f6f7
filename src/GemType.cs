// The gems that GemPlacer shows once their guards die (Gem, GemItemUI).
public enum GemType
{
	kBlue,
	kGreen,
	kPink,
	kRed
}
