using UnityEngine;

// The tutorial's place in the scene; the game's code reads nothing from it.
public class TutorialController : MonoBehaviour
{
}
