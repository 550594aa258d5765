// Stand-in for NGUI's NGUITools, NGUIMath and UICamera (the NGUI plug-in is not available here): the
// helpers the game calls, and the touch being handled (set by whoever simulates input).
using UnityEngine;

public static class NGUITools
{
    /// <summary>The first T on go or up its parents, active or not.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (var t = go == null ? null : go.transform; t != null; t = t.parent)
        {
            var found = t.GetComponent<T>();
            if (found != null) return found;
        }
        return null;
    }
}

public static class NGUIMath
{
    /// <summary>
    /// Lets velocity decay by strength (per second) for deltaTime seconds and returns the distance it
    /// carried in that time; velocity is left at its decayed value.
    /// </summary>
    public static Vector3 SpringDampen(ref Vector3 velocity, float strength, float deltaTime)
    {
        float keep = (float)System.Math.Exp(-strength * deltaTime);
        Vector3 travelled = strength > 0f ? velocity * ((1f - keep) / strength) : velocity * deltaTime;
        velocity = velocity * keep;
        return travelled;
    }
}

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        /// <summary>How far the touch has moved since it went down, in pixels.</summary>
        public Vector2 totalDelta;
    }

    /// <summary>The touch being handled, or null when none is.</summary>
    public static MouseOrTouch currentTouch;
}
