using UnityEngine;

// The player's cub (KTPlayer.cub).
public class Cub : MonoBehaviour
{
}
