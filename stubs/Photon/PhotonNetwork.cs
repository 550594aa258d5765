// Stand-in for PUN's PhotonNetwork (Photon Unity Networking is not available here): an in-process loopback
// with one local player. An operation changes the state at once (e.g. ConnectingToMasterserver, Joining,
// Leaving) and its result comes one engine frame later, like a server's answer: the hidden "PhotonMono"
// object (DontDestroyOnLoad) finishes it in the next Engine.Step (after Start and FixedUpdate, before Update)
// on the main thread, and sends the callbacks by name to every MonoBehaviour of an active object (a method
// with no parameters, or with the callback's parameters). Connecting joins the lobby one more frame later when autoJoinLobby is on (OnJoinedLobby), else
// calls OnConnectedToMaster. A room lives while the local player is in it, so JoinRandomRoom fails outside
// one; the creator gets actor number 1 and is master. RaiseEvent is only recorded (RaisedEvents): the room's
// server plug-in is not here, and the host hands its events to OnEventCall.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;
using Object = UnityEngine.Object;

public enum ClientState
{
    PeerCreated, ConnectingToMasterserver, ConnectedToMaster, JoinedLobby, Joining, Joined, Leaving, Disconnecting, Disconnected
}

public static class PhotonNetwork
{
    public delegate void EventCallback(byte eventCode, object content, int senderId);

    /// <summary>One RaiseEvent call that was sent to the room.</summary>
    public sealed class RaisedEvent
    {
        public byte Code;
        public object Content;
        public bool SendReliable;
        public RaiseEventOptions Options;
        public int SenderId;
        public override string ToString() { return "event " + Code + " from " + SenderId + ": " + Content; }
    }

    sealed class PhotonHandler : Component
    {
        internal override void EngineFrame(float deltaTime) { RunDue(); }
    }

    internal const int MaxViewIds = 1000;
    const short NoRandomMatchFound = 32760, GameIdAlreadyExists = 32766;

    static ClientState state;
    static bool linked;
    static GameObject handler;
    static readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();
    static readonly List<Room> rooms = new List<Room>();
    static readonly List<GameObject> instantiated = new List<GameObject>();
    static readonly Dictionary<string, MethodInfo[]> callbackCache = new Dictionary<string, MethodInfo[]>();
    static int lastViewSubId;

    /// <summary>Every event raised in a room, in order, for the host and tests to read.</summary>
    public static readonly List<RaisedEvent> RaisedEvents = new List<RaisedEvent>();
    /// <summary>Receives the room's events; the host plays the server by calling it.</summary>
    public static EventCallback OnEventCall;
    public static AuthenticationValues AuthValues { get; set; }
    public static bool autoJoinLobby { get; set; } = true;
    public static PhotonPlayer player { get; private set; } = new PhotonPlayer(-1);
    public static Room room { get; private set; }

    public static ClientState connectionStateDetailed { get { return state; } }
    /// <summary>From reaching the master server the first time until Disconnect (also while going between room and master).</summary>
    public static bool connected { get { return linked; } }
    public static bool insideLobby { get { return state == ClientState.JoinedLobby; } }
    public static bool inRoom { get { return state == ClientState.Joined; } }
    /// <summary>Players on the master server, out of rooms: the local player alone, while it is there.</summary>
    public static int countOfPlayersOnMaster { get { return OnMaster ? 1 : 0; } }

    static bool OnMaster { get { return state == ClientState.ConnectedToMaster || state == ClientState.JoinedLobby; } }

    // ---- connection ----
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (state != ClientState.PeerCreated && state != ClientState.Disconnected)
        {
            Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + state);
            return false;
        }
        state = ClientState.ConnectingToMasterserver;
        Later(ReachMaster);
        return true;
    }

    static void ReachMaster()
    {
        state = ClientState.ConnectedToMaster;
        linked = true;
        if (!autoJoinLobby) { SendCallback("OnConnectedToMaster"); return; }
        Later(() =>
        {
            state = ClientState.JoinedLobby;
            SendCallback("OnJoinedLobby");
        });
    }

    public static void Disconnect()
    {
        if (state == ClientState.PeerCreated || state == ClientState.Disconnected || state == ClientState.Disconnecting) return;
        pending.Clear();
        state = ClientState.Disconnecting;
        linked = false;
        Later(() =>
        {
            bool wasInRoom = room != null;
            LeaveRoomNow();
            state = ClientState.Disconnected;
            if (wasInRoom) SendCallback("OnLeftRoom");
            SendCallback("OnDisconnectedFromPhoton");
        });
    }

    // ---- rooms ----
    public static bool JoinRandomRoom()
    {
        if (!OnMaster)
        {
            Debug.LogError("JoinRandomRoom failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
            return false;
        }
        Later(() =>
        {
            var found = rooms.FirstOrDefault(r => r.IsVisible && (r.MaxPlayers == 0 || r.PlayerCount < r.MaxPlayers));
            if (found == null) SendCallback("OnPhotonRandomJoinFailed", (object)new object[] { NoRandomMatchFound, "No match found" });
            else EnterRoom(found, false);
        });
        return true;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!OnMaster)
        {
            Debug.LogError("CreateRoom failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
            return false;
        }
        var options = roomOptions ?? new RoomOptions();
        string name = string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName;
        var previous = state;
        state = ClientState.Joining;
        Later(() =>
        {
            if (rooms.Any(r => r.Name == name))
            {
                state = previous;
                SendCallback("OnPhotonCreateRoomFailed", (object)new object[] { GameIdAlreadyExists, "A game with the specified id already exist." });
                return;
            }
            var created = new Room(name, options);
            rooms.Add(created);
            EnterRoom(created, true);
        });
        return true;
    }

    static void EnterRoom(Room target, bool created)
    {
        target.PlayerCount++;
        room = target;
        player.ID = target.PlayerCount;
        lastViewSubId = 0;
        state = ClientState.Joined;
        if (created) SendCallback("OnCreatedRoom");
        SendCallback("OnJoinedRoom");
    }

    /// <summary>Leaves the room; the player is dropped at once (becomeInactive is not kept by the loopback).</summary>
    public static bool LeaveRoom(bool becomeInactive = true)
    {
        if (!inRoom)
        {
            Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one.");
            return false;
        }
        state = ClientState.Leaving;
        Later(() =>
        {
            LeaveRoomNow();
            state = ClientState.ConnectingToMasterserver;
            SendCallback("OnLeftRoom");
            Later(ReachMaster);
        });
        return true;
    }

    /// <summary>Leaves the current room: objects this player instantiated are destroyed; an empty room closes.</summary>
    static void LeaveRoomNow()
    {
        if (room != null)
        {
            room.PlayerCount--;
            if (room.PlayerCount <= 0) rooms.Remove(room);
            room = null;
        }
        player.ID = -1;
        foreach (var go in instantiated) if (go != null) Object.Destroy(go);
        instantiated.Clear();
    }

    // ---- properties, events, objects ----
    /// <summary>Merges string-keyed properties into the local player's (a null value removes the key; null clears
    /// all); in a room, OnPhotonPlayerPropertiesChanged follows with the player and the changed properties.</summary>
    public static void SetPlayerCustomProperties(Hashtable customProperties)
    {
        var changed = new Hashtable();
        if (customProperties == null)
            foreach (var key in player.CustomProperties.Keys) changed[key] = null;
        else
            foreach (var pair in customProperties) if (pair.Key is string) changed[pair.Key] = pair.Value;
        foreach (var pair in changed)
        {
            if (pair.Value == null) player.CustomProperties.Remove(pair.Key);
            else player.CustomProperties[pair.Key] = pair.Value;
        }
        if (inRoom && changed.Count > 0) Later(() => SendCallback("OnPhotonPlayerPropertiesChanged", (object)new object[] { player, changed }));
    }

    /// <summary>Sends an event to the room: recorded in RaisedEvents; nothing answers it.</summary>
    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
    {
        if (!inRoom)
        {
            Debug.LogWarning("RaiseEvent() failed. Your event is not being sent! Check if your are in a Room");
            return false;
        }
        RaisedEvents.Add(new RaisedEvent { Code = eventCode, Content = eventContent, SendReliable = sendReliable, Options = options, SenderId = player.ID });
        return true;
    }

    /// <summary>Instantiates the prefab registered in Resources under prefabName; each PhotonView in it gets the
    /// viewID player.ID * 1000 + n (n counting this player's views in the room), so it is the local player's.</summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, params object[] data)
    {
        if (!inRoom)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + state);
            return null;
        }
        var prefab = Resources.Load(prefabName) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
            return null;
        }
        if (prefab.GetComponent<PhotonView>() == null)
        {
            Debug.LogError("Failed to Instantiate prefab:" + prefabName + ". Prefab must have a PhotonView component.");
            return null;
        }
        var go = (GameObject)Object.Instantiate(prefab, position, rotation);
        foreach (var view in go.GetComponentsInChildren<PhotonView>(true))
        {
            view.viewID = player.ID * MaxViewIds + ++lastViewSubId;
            view.group = group;
            view.instantiationData = data;
        }
        instantiated.Add(go);
        return go;
    }

    // ---- the loop ----
    static void Later(Action action)
    {
        if (handler == null)
        {
            handler = new GameObject("PhotonMono");
            handler.AddComponent<PhotonHandler>();
            Object.DontDestroyOnLoad(handler);
        }
        pending.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
    }

    /// <summary>Finishes the operations started before this frame (each frame, by the hidden PhotonMono object).</summary>
    static void RunDue()
    {
        foreach (var op in pending.ToArray())
        {
            if (op.Key >= Time.frameCount || !pending.Contains(op)) continue;
            pending.Remove(op);
            op.Value();
        }
    }

    /// <summary>Sends a callback by name to every MonoBehaviour of an active object, as PUN does: methods without
    /// parameters, and those whose parameters take args (a single object[] argument is passed cast to object).</summary>
    static void SendCallback(string name, params object[] args)
    {
        foreach (UnityEngine.MonoBehaviour mb in Object.FindObjectsOfType(typeof(UnityEngine.MonoBehaviour)))
        {
            if (mb == null || !mb.gameObject.activeInHierarchy) continue;
            foreach (var m in CallbackMethods(mb.GetType(), name))
            {
                var ps = m.GetParameters();
                if (ps.Length == 0) Engine.Call(mb, m, null);
                else if (Fits(ps, args)) Engine.Call(mb, m, args);
            }
        }
    }

    static bool Fits(ParameterInfo[] ps, object[] args)
    {
        if (ps.Length != args.Length) return false;
        for (int i = 0; i < ps.Length; i++)
            if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i])) return false;
        return true;
    }

    /// <summary>The methods of that name in the type and its bases, an overridden one once.</summary>
    static MethodInfo[] CallbackMethods(Type type, string name)
    {
        string key = type.FullName + ":" + name;
        if (callbackCache.TryGetValue(key, out var found)) return found;
        var list = new List<MethodInfo>();
        var seen = new HashSet<MethodInfo>();
        for (var t = type; t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
            foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (m.Name == name && !m.IsGenericMethod && seen.Add(m.GetBaseDefinition())) list.Add(m);
        return callbackCache[key] = list.ToArray();
    }

    /// <summary>For tests: back to a fresh, unconnected client with no rooms, events or pending answers.</summary>
    public static void ResetLoopback()
    {
        pending.Clear();
        rooms.Clear();
        instantiated.Clear();
        RaisedEvents.Clear();
        if (handler != null) Object.DestroyImmediate(handler);
        handler = null;
        state = ClientState.PeerCreated;
        linked = false;
        room = null;
        player = new PhotonPlayer(-1);
        lastViewSubId = 0;
        OnEventCall = null;
        AuthValues = null;
        autoJoinLobby = true;
    }
}
