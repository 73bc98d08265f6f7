using UnityEngine;

// The animation and sound side of an enemy's events; Enemy adds it in every mode.
public class EnemyActions : MonoBehaviour
{
}
