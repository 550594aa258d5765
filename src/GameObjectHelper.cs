using UnityEngine;



public static class GameObjectHelper
{


    /// <summary>
    /// The parameter named depth is the layer index applied to this object and every descendant.
    /// </summary>
    public static void SetLayerRecursively(this GameObject go, int depth)
    {

        go.layer = depth;
        foreach (Transform child in go.transform) 
        {
            child.gameObject.SetLayerRecursively(depth);
        }
    }
}
