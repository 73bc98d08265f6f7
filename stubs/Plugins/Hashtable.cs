// Stand-in for the Photon client library: ExitGames.Client.Photon.Hashtable.
namespace ExitGames.Client.Photon
{
	public class Hashtable : System.Collections.Generic.Dictionary<object, object>
	{
	}
}
