// Stand-in for NGUI's UIGrid and UIWrapContent (the NGUI plug-in is not available here): a grid lists its
// children and lays the active ones out in cells.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    bool laidOut;

    /// <summary>Every child in hierarchy order, inactive ones included.</summary>
    public List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        foreach (Transform child in transform) list.Add(child);
        return list;
    }

    /// <summary>Places the active children one cell apart, rightward (horizontal) or downward (vertical), from the grid's origin.</summary>
    public void Reposition()
    {
        laidOut = true;
        int i = 0;
        foreach (var child in GetChildList())
        {
            if (!child.gameObject.activeSelf) continue;
            float z = child.localPosition.z;
            child.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * i, 0f, z) : new Vector3(0f, -cellHeight * i, z);
            i++;
        }
    }

    // Like NGUI, a grid lays itself out in its first frame.
    internal override void EngineFrame(float deltaTime) { if (!laidOut && enabled) Reposition(); }
}

/// <summary>Marks a scroll view's content as wrapping round (the last child leads back to the first).</summary>
public class UIWrapContent : MonoBehaviour
{
}
