using System;

/// <summary>
/// Container class for info about a particular message, RPC or update.
/// </summary>
/// <remarks>
/// Photon network messages arrive in a certain order on all clients. This fact can be
/// used to sync betwen players (from message to message).
/// </remarks>
public struct PhotonMessageInfo
{
    private readonly int timeInt;

    /// <summary>The sender of a message.</summary>
    public readonly PhotonPlayer sender;

    /// <summary>PhotonView shortcut for quicker access.</summary>
    public readonly PhotonView photonView;

    public PhotonMessageInfo(PhotonPlayer player, int timestamp, PhotonView view)
    {
        this.sender = player;
        this.timeInt = timestamp;
        this.photonView = view;
    }

    public double timestamp
    {
        get
        {
            // Reading the int as uint keeps a server time past int.MaxValue positive. The value is
            // in milliseconds; for example, -1 becomes 4294967295, which is 4294967.295 seconds.
            uint u = (uint) this.timeInt;
            double t = u;
            return t/1000.0f;
        }
    }

    public override string ToString()
    {
        return String.Format("[PhotonMessageInfo: Sender='{1}' Senttime={0}]", this.timestamp, this.sender);
    }
}
