// Stand-in for Simple Waypoint System (SWS): splineMove and its path container, plain components.
// Nothing moves along the path here.
using UnityEngine;

namespace SWS
{
	public class PathManager : MonoBehaviour
	{
	}

	public class splineMove : MonoBehaviour
	{
		public PathManager pathContainer;

		public void Stop()
		{
		}
	}
}
