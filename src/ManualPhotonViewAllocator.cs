/*
 * Spawns a networked copy of Prefab with a manually allocated Photon view ID. One client allocates
 * the ID and sends a buffered RPC to all. Every client, including ones that join later, then
 * instantiates the prefab 5 units above the last input hit point with that same ID.
 */
using UnityEngine;


[RequireComponent(typeof(PhotonView))]
public class ManualPhotonViewAllocator : MonoBehaviour
{
    public GameObject Prefab;

    public void AllocateManualPhotonView()
    {
        PhotonView photonView = GetComponent<PhotonView>();
        if (photonView == null)
        {
            Debug.LogError("Can't do manual instantiation without PhotonView component.");
            return;
        }

        int id = PhotonNetwork.AllocateViewID();
        photonView.RPC("InstantiateRpc", PhotonTargets.AllBuffered, id);
    }

    [PunRPC]
    public void InstantiateRpc(int viewID)
    {
        GameObject go = Instantiate(Prefab, InputToEvent.inputHitPos + new Vector3(0, 5, 0), Quaternion.identity);
        // Prefab needs both PhotonView and OnClickDestroy components for these lines to succeed.
        go.GetComponent<PhotonView>().viewID = viewID;

        OnClickDestroy ocd = go.GetComponent<OnClickDestroy>();
        ocd.DestroyByRpc = true;
    }
}
