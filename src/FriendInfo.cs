#if UNITY_4_7 || UNITY_5 || UNITY_5_3_OR_NEWER
#define UNITY
#endif

using System;
using ExitGames.Client.Photon;
using UnityEngine;

#if !UNITY
using Hashtable = ExitGames.Client.Photon.Hashtable;
#endif


/// <summary>
/// Container class for info about a particular friend
/// </summary>
public class FriendInfo
{
    /// <summary>
    /// Nickname
    /// </summary>
    [Obsolete("Use UserId.")]
    public string Name { get { return this.UserId; } }

    public string UserId { get; protected internal set; }
    /// <summary>
    /// Online status
    /// </summary>
    public bool IsOnline { get; protected internal set; }
    /// <summary>
    /// Room name when in a room, otherwise null or empty.
    /// </summary>
    public string Room { get; protected internal set; }
    /// <summary>
    /// Is the user currently online and in a room
    /// </summary>
    public bool IsInRoom { get { return this.IsOnline && !String.IsNullOrEmpty(this.Room); } }


    public override string ToString()
    {
        return String.Format("{0}\t is: {1}", this.UserId, (!IsOnline) ? "offline" : (!IsInRoom) ? "on master" : "playing");
    }
}
