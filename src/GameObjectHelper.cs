using UnityEngine;



public static class GameObjectHelper
{


    /// <summary>
    /// The layer index is applied to this object and every descendant.
    /// </summary>
    public static void SetLayerRecursively(this GameObject go, int layer)
    {

        go.layer = layer;
        foreach (Transform child in go.transform) 
        {
            child.gameObject.SetLayerRecursively(layer);
        }
    }
}
