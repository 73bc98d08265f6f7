/// <summary>
/// Defines the keys we use in Room.properties. Included are some of the property-keys that are set by Photon.
/// </summary>
/// <remarks>
/// Up to 8 keys are used by Photon in the game-properties: 5 public and 3 for server-side logic (not sent to clients).
/// All other keys are free to use. Keep in mind that each key increases the traffic (so stay below 64 bytes per packet).
/// </remarks>
public class GamePropertyKey
{
    /// <summary>(255) Max number of players that "fit" into this room. 0 is for unlimited.</summary>
    public const byte MaxPlayers = 255;

    /// <summary>(254) Makes this room listed or not in the lobby on map 0.</summary>
    public const byte IsVisible = 254;

    /// <summary>(253) Allows more players to join a room (or not).</summary>
    public const byte IsOpen = 253;

    /// <summary>(252) Current count of players in the room. Used only in the lobby on map 0.</summary>
    public const byte PlayerCount = 252;

    /// <summary>(251) True if the room is to be removed from room listing (used in update to room list in lobby on map 0)</summary>
    public const byte Removed = 251;

    /// <summary>(250) A list of the room properties to pass to the RoomInfo list in a lobby (on map 0). This is used in CreateRoom, which defines this list once per room.</summary>
    public const byte PropsListedInLobby = 250;

    /// <summary>(249) Equivalent of Room.cleanupCacheOnLeave (false removes all Instantiates and PhotonViews on leave).</summary>
    public const byte CleanupCacheOnLeave = 249;

    /// <summary>(248) Code for MasterClient Id, which is synced by server. When sent as op-parameter this is 248.</summary>
    public const byte MasterClientId = 248;

    /// <summary>(247) Can be used to store a list of userIds for server-side Playlocks.</summary>
    public const byte ExpectedUsers = 247;

    /// <summary>(246) Player Time To Live. How long any player can be inactive (due to disconnect or leave) before the user gets removed from the playerlist (in a Room). 0 means "never time out".</summary>
    public const byte PlayerTtl = 246;

    /// <summary>(245) Room Time To Live. How long a room stays available (and in server-memory), after the last player becomes inactive. After this time, the room gets persisted or destroyed.</summary>
    public const byte EmptyRoomTtl = 245;
}
