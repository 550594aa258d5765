// Stand-in for PUN's Photon.MonoBehaviour and Photon.PunBehaviour (Photon Unity Networking is not available
// here): photonView is the object's PhotonView; PhotonNetwork's loopback sends its callbacks by name to every
// MonoBehaviour of an active object, so these virtual methods are reached like any other receiver.
namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }

    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnJoinedLobby() { }
        /// <summary>codeAndMsg: the error code (short) and the server's message.</summary>
        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
        /// <summary>codeAndMsg: the error code (short) and the server's message.</summary>
        public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg) { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnLeftRoom() { }
        public virtual void OnDisconnectedFromPhoton() { }
        /// <summary>Never raised by the loopback: no other player joins it.</summary>
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
        /// <summary>playerAndUpdatedProps: the PhotonPlayer and a Hashtable of the changed properties.</summary>
        public virtual void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps) { }
    }
}
