// Stand-in for PUN's SupportLogging (Photon Unity Networking is not available here): logs the loopback's
// connection callbacks with the client state and, with LogTrafficStats, the count of events sent every 10 s.
using UnityEngine;

public class SupportLogging : MonoBehaviour
{
    public bool LogTrafficStats;

    void Start()
    {
        if (LogTrafficStats) InvokeRepeating("LogStats", 10f, 10f);
    }

    void LogStats() { Debug.Log("SupportLogger events sent: " + PhotonNetwork.RaisedEvents.Count); }

    void LogBasics(string callback)
    {
        var room = PhotonNetwork.room;
        Debug.Log("SupportLogger " + callback + " state: " + PhotonNetwork.connectionStateDetailed + " player: " + PhotonNetwork.player.ID
            + (room != null ? " room: " + room.Name + " players: " + room.PlayerCount : ""));
    }

    void OnConnectedToMaster() { LogBasics("OnConnectedToMaster"); }
    void OnJoinedLobby() { LogBasics("OnJoinedLobby"); }
    void OnCreatedRoom() { LogBasics("OnCreatedRoom"); }
    void OnJoinedRoom() { LogBasics("OnJoinedRoom"); }
    void OnLeftRoom() { LogBasics("OnLeftRoom"); }
    void OnDisconnectedFromPhoton() { LogBasics("OnDisconnectedFromPhoton"); }
}
