// Stand-in for PUN's PhotonView, PunRPC, PhotonStream and PhotonMessageInfo (Photon Unity Networking is not
// available here). A view's owner is its viewID / 1000 (the player's actor number; 0 is a scene view, owned by
// the master client). The loopback room holds one player, so no serialization is sent or received.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PhotonView : Photon.MonoBehaviour
{
    public int viewID;
    /// <summary>The interest group given to PhotonNetwork.Instantiate.</summary>
    public int group;
    /// <summary>The data given to PhotonNetwork.Instantiate.</summary>
    public object[] instantiationData;

    public bool isMine
    {
        get
        {
            int owner = viewID / PhotonNetwork.MaxViewIds;
            return owner == 0 ? PhotonNetwork.inRoom : owner == PhotonNetwork.player.ID;
        }
    }
}

/// <summary>Marks a method that PhotonView.RPC may call.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

/// <summary>The values an observed component writes (isWriting) or reads, in order.</summary>
public class PhotonStream
{
    readonly bool write;
    readonly List<object> data = new List<object>();
    int readIndex;

    public PhotonStream(bool write, object[] incomingData)
    {
        this.write = write;
        if (incomingData != null) data.AddRange(incomingData);
    }

    public bool isWriting { get { return write; } }
    public int Count { get { return data.Count; } }
    public object[] ToArray() { return data.ToArray(); }

    public void SendNext(object obj)
    {
        if (!write) { Debug.LogError("Error: you cannot write/send to a stream that is in read mode"); return; }
        data.Add(obj);
    }

    public object ReceiveNext()
    {
        if (write) { Debug.LogError("Error: you cannot read this stream that you are writing!"); return null; }
        return readIndex < data.Count ? data[readIndex++] : null;
    }
}

/// <summary>Who sent a message, when (seconds) and for which view.</summary>
public struct PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    public readonly double timestamp;
    public readonly PhotonView photonView;

    public PhotonMessageInfo(PhotonPlayer sender, double timestamp, PhotonView photonView)
    {
        this.sender = sender;
        this.timestamp = timestamp;
        this.photonView = photonView;
    }
}
