// Stand-in for NGUI's UIScrollView and UICenterOnChild's base (the NGUI plug-in is not available here): a
// scroll view moves its content under a fixed clip region; centring springs it so a child sits at the centre.
using System;
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

    public Movement movement = Movement.Horizontal;
    /// <summary>How far a flick carries on, as a multiple of currentMomentum.</summary>
    public float momentumAmount = 35f;
    /// <summary>The content's movement per frame left by the last drag.</summary>
    public Vector3 currentMomentum;
    public UIProgressBar horizontalScrollBar;
    public UIProgressBar verticalScrollBar;
    public UICenterOnChildBase centerOnChild;
    /// <summary>Raised when a drag on the view ends (the host or a test raises it for a simulated drag).</summary>
    public Action onDragFinished;

    Vector3 springLeft;
    float springStrength;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    /// <summary>Moves the content by relative (in the view's own space) while the clip region stays in place.</summary>
    public void MoveRelative(Vector3 relative)
    {
        var t = transform;
        t.localPosition += t.localRotation * Vector3.Scale(t.localScale, relative);
        var p = panel;
        if (p != null) p.clipOffset = new Vector2(p.clipOffset.x - relative.x, p.clipOffset.y - relative.y);
    }

    /// <summary>Starts moving the content by relative, closing a share of what is left each frame by strength.</summary>
    internal void SpringBy(Vector3 relative, float strength)
    {
        springLeft = relative;
        springStrength = strength;
    }

    internal override void EngineFrame(float deltaTime)
    {
        if (springLeft == Vector3.zero) return;
        float share = 1f - (float)Math.Exp(-springStrength * Time.unscaledDeltaTime);
        Vector3 step = springLeft.magnitude < 0.01f || share >= 0.9999f ? springLeft : springLeft * share;
        springLeft -= step;
        MoveRelative(step);
    }
}

/// <summary>
/// Centres a scroll view on one of this object's children. What "centred" means is the derived class's
/// Recenter; CenterOn springs the scroll view so the given child ends at the panel's centre.
/// </summary>
public abstract class UICenterOnChildBase : MonoBehaviour
{
    /// <summary>How fast centring closes the gap (larger is faster).</summary>
    public float springStrength = 8f;
    /// <summary>Drag distance that turns the page; 0 or less turns none.</summary>
    public float nextPageThreshold;

    protected UIScrollView mScrollView;
    protected GameObject mCenteredObject;
    protected int closestIndex;

    public virtual void Start() { Recenter(); }
    public virtual void OnEnable() { if (mScrollView != null) Recenter(); }

    public abstract void Recenter();

    protected void OnDragFinished() { if (enabled) Recenter(); }

    /// <summary>Centres on target, if the scroll view and its panel are known.</summary>
    public void CenterOn(Transform target)
    {
        if (mScrollView == null || mScrollView.panel == null) return;
        Vector3[] corners = mScrollView.panel.worldCorners;
        CenterOn(target, (corners[2] + corners[0]) * 0.5f);
    }

    /// <summary>Springs the scroll view (along its movement) so target ends at panelCenter; stops any coasting.</summary>
    protected void CenterOn(Transform target, Vector3 panelCenter)
    {
        if (target != null && mScrollView != null && mScrollView.panel != null)
        {
            Transform panelTrans = mScrollView.panel.transform;
            Vector3 offset = panelTrans.InverseTransformPoint(panelCenter) - panelTrans.InverseTransformPoint(target.position);
            if (mScrollView.movement == UIScrollView.Movement.Horizontal) offset.y = 0f;
            else if (mScrollView.movement == UIScrollView.Movement.Vertical) offset.x = 0f;
            offset.z = 0f;
            mScrollView.currentMomentum = Vector3.zero;
            mScrollView.SpringBy(offset, springStrength);
        }
        mCenteredObject = target != null ? target.gameObject : null;
    }
}
