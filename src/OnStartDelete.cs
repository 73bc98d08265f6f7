/*
 * Destroys its own GameObject as soon as Start runs, so whatever this component is placed on never
 * stays in play.
 */
using UnityEngine;

public class OnStartDelete : MonoBehaviour
{
    void Start()
    {
        Destroy(gameObject);
    }
}
