using System.Collections;
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
public class OnClickDestroy : Photon.MonoBehaviour
{
    public bool DestroyByRpc;

    public void OnClick()
    {
        if (DestroyByRpc == false)
        {
            PhotonNetwork.Destroy(this.gameObject);
        }
        else
        {
            // Buffered, so players who join later also run the RPC and lose the object.
            photonView.RPC("DestroyRpc", PhotonTargets.AllBuffered);
        }
    }

    [PunRPC]
    public IEnumerator DestroyRpc()
    {
        Destroy(this.gameObject);
        // Waits one frame after Destroy before the view ID is released.
        yield return 0;
        PhotonNetwork.UnAllocateViewID(photonView.viewID);
    }
}
