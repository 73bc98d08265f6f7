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
        // The view ID is released before the yield: the coroutine stops with its destroyed object.
        PhotonNetwork.UnAllocateViewID(photonView.viewID);
        yield return 0;
    }
}
