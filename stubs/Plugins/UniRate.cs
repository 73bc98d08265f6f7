// Stand-in for UniRate: the App Store "write a review" address for an app id.
public class UniRate
{
	static UniRate instance;

	public static UniRate Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new UniRate();
			}
			return instance;
		}
	}

	public string GetRateIOSURL(string appId)
	{
		return "itms-apps://itunes.apple.com/app/id" + appId + "?action=write-review";
	}
}
