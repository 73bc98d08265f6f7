using UnityEngine;

// The player's cub (KTPlayer.cub): the code keeps a reference to it and reads nothing of it.
public class Cub : MonoBehaviour
{
}
