// Stand-in for PUN's PhotonPlayer, Room, RoomOptions, TypedLobby, RaiseEventOptions and AuthenticationValues
// (Photon Unity Networking is not available here): the state holders of PhotonNetwork's loopback.
using ExitGames.Client.Photon;

public class PhotonPlayer
{
    internal PhotonPlayer(int id) { ID = id; }

    /// <summary>The actor number in the current room; -1 outside a room.</summary>
    public int ID { get; internal set; }
    public Hashtable CustomProperties { get; } = new Hashtable();
}

public class Room
{
    internal Room(string name, RoomOptions options)
    {
        Name = name;
        MaxPlayers = options.MaxPlayers;
        IsVisible = options.IsVisible;
        PlayerTtl = options.PlayerTtl;
        Plugins = options.Plugins;
    }

    public string Name { get; }
    /// <summary>0: no limit.</summary>
    public byte MaxPlayers { get; }
    public int PlayerCount { get; internal set; }
    public bool IsVisible { get; }
    /// <summary>As requested; the loopback drops a leaving player at once.</summary>
    public int PlayerTtl { get; }
    /// <summary>The server plug-ins requested; the loopback runs none of them.</summary>
    public string[] Plugins { get; }
}

public class RoomOptions
{
    public bool IsVisible = true;
    public byte MaxPlayers;
    public int PlayerTtl;
    public string[] Plugins;
}

/// <summary>A lobby; the game passes null, the default lobby.</summary>
public class TypedLobby { }

/// <summary>Options of RaiseEvent; the game passes null, the defaults.</summary>
public class RaiseEventOptions { }

public class AuthenticationValues
{
    public AuthenticationValues(string userId) { UserId = userId; }
    public string UserId { get; set; }
}
