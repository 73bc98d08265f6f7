using UnityEngine;

// Decides what an enemy does offline when Enemy raises its events; Enemy adds it offline.
public class EnemyOfflineController : MonoBehaviour
{
}
