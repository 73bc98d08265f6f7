// Stand-in for Cinema Director: the Cutscene component, plain (the game only holds a reference).
using UnityEngine;

namespace CinemaDirector
{
	public class Cutscene : MonoBehaviour
	{
	}
}
