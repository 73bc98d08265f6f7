// Stand-in for the Unity engine: WWW (downloads) and AndroidJavaProxy. Plain: there is no network
// here, so every download is done at once with an error and no bytes; there is no Java side.
namespace UnityEngine
{
	public class WWW
	{
		readonly string url;

		public WWW(string url)
		{
			this.url = url;
		}

		public bool isDone
		{
			get { return true; }
		}

		public string error
		{
			get { return "No network in the engine stand-in: " + url; }
		}

		public byte[] bytes
		{
			get { return new byte[0]; }
		}
	}

	public class AndroidJavaProxy
	{
		internal readonly string javaInterface;

		public AndroidJavaProxy(string javaInterface)
		{
			this.javaInterface = javaInterface;
		}
	}
}
