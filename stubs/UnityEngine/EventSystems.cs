// Stand-in for the Unity engine: UnityEngine.EventSystems (pointer event data). Plain: no event
// system raises pointer events; the host calls the handlers itself.
namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
	}
}
