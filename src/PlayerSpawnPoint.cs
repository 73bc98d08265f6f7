using UnityEngine;

// Marks a place where the player may start; its transform is the place.
public class PlayerSpawnPoint : MonoBehaviour
{
}
