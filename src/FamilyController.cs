using UnityEngine;

// The family members' place in the scene; the game's code reads nothing from it.
public class FamilyController : MonoBehaviour
{
}
