/// <summary>Defines the Observe method which is used by PUN's OnPhotonSerializeView method.</summary>
/// <remarks>
/// This Interface is used as definition for OnPhotonSerializeView methods.
/// PhotonView look for the implementation of OnPhotonSerializeView and will
/// use it accordingly when Observing this PhotonView.
///
/// Note: The implementing class needs to be a MonoBehaviour as well (a PhotonView is one).
/// </remarks>
public interface IPunObservable
{
    /// <summary>Called by PUN several times per second, so that your script can write and read synchronization data for the PhotonView.</summary>
    /// <remarks>
    /// This method will be called in scripts that are assigned as Observed component of a PhotonView.<br/>
    /// PhotonNetwork.SerializationRate affects how often this method is called.<br/>
    /// PhotonNetwork.SendRate affects how often packages are sent by this client.<br/>
    /// <br/>
    /// Implementing this method, you can customize which data a PhotonView regularly synchronizes.<br/>
    /// Your code defines what is being sent (content) and how your data is used by receiving clients.<br/>
    /// <br/>
    /// Unlike other callbacks, <i>OnPhotonSerializeView only gets called when it is assigned
    /// to a PhotonView</i> as PhotonView.observed script.
    /// <br/>
    /// To make use of this method, the PhotonStream is essential. It will be in "writing" mode" 
    /// on the client that controls a PhotonView (PhotonStream.IsWriting == true) and in "reading mode" on
    /// the remote clients that just receive that the controlling client sends.
    /// <br/>
    /// If you skip writing any value into the stream, PUN will skip the update. Used carefully, this can
    /// conserve bandwidth and messages (which have a limit per room/second).
    /// <br/>
    /// Note that OnPhotonSerializeView is not called on remote clients when the sender does not send
    /// any update. This can't be used as "x-times per second Update()".
    /// </remarks>
    /// \ingroup publicApi

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);

}
