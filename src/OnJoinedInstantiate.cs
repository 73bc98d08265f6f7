/*
 * When a room is joined, network-instantiates each prefab in PrefabsToInstantiate by its name.
 * Each one is placed in a random horizontal direction PositionOffset away from SpawnPosition, or
 * from Vector3.up when no SpawnPosition is set.
 */
using UnityEngine;

public class OnJoinedInstantiate : MonoBehaviour
{
    public Transform SpawnPosition;
    public float PositionOffset = 2.0f;

    public GameObject[] PrefabsToInstantiate;       // set via inspector

    public void OnJoinedRoom()
    {
        if (this.PrefabsToInstantiate == null)
        {
            return;
        }

        foreach (GameObject o in this.PrefabsToInstantiate)
        {
            Debug.Log("Instantiating: " + o.name);

            Vector3 spawnPos = Vector3.up;
            if (SpawnPosition != null)
            {
                spawnPos = SpawnPosition.position;
            }

            // Zeroing y and then normalizing keeps the offset flat and of unit length, so each
            // object lands exactly PositionOffset from the spawn point, 2 units with the default.
            Vector3 random = Random.insideUnitSphere;
            random.y = 0;
            random = random.normalized;
            Vector3 itempos = spawnPos + this.PositionOffset * random;      // "spread" the instantiates a bit
            PhotonNetwork.Instantiate(o.name, itempos, Quaternion.identity, 0);
        }
    }
}
