using UnityEngine;

/// <summary>Defines an interface for object pooling, used by PhotonNetwork.Instantiate and Destroy.</summary>
/// <remarks>
/// This is part of PUN's API, not directly related to Photon's average API usage.
///
/// To apply a custom IPunPrefabPool, implement Instantiate and Destroy at least.
/// Set this class as PhotonNetwork.PrefabPool.
/// </remarks>
/// \ingroup publicApi
public interface IPunPrefabPool
{
    /// <summary>Called to get an instance of a prefab (from a pool). Must return inactive object.</summary>
    /// <remarks>
    /// Note that we don't provide the PhotonViewID to use for the instantiated object yet.
    /// This will be provided via the instance's PhotonView.AllocateViewID.
    ///
    /// This method will be called in PhotonNetwork.Instantiate and PhotonNetwork.InstantiateScene.
    ///
    /// The instance you return will get the PhotonView.instantiationData (from the Instantiate call)
    /// but you should not activate the instance (or the PhotonViews it has). IPunPrefabPool.Destroy
    /// will be called when the object gets destroyed.
    ///
    /// You can return null. The fallback will be Resources.Load as PUN uses by default.
    /// </remarks>
    GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);

    /// <summary>Called to return an instance. Implement reset and other details to make it re-usable.</summary>
    /// <remarks>
    /// When returning the instance, reset it to be fully usable later.
    ///
    /// This method will be called by PhotonNetwork.Destroy. Instances will not get
    /// destroyed on scene changes (when using PUN's LoadLevel methods).
    /// </remarks>
    void Destroy(GameObject gameObject);
}
