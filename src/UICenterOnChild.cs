/*
 * Keeps an NGUI scroll view snapped to one child at a time and turns a long enough drag into a
 * one-page step. Recenter finds the active child nearest the panel center, allowing for momentum.
 * While a touch is active and the drag has not already brought another child nearest, it swaps
 * that child for the previous or next active one. It then lights the matching page dot and centers
 * on the chosen child. OnEnable and Referesh reattach the component to the scroll view, recenter
 * and reposition the grid, and one frame later SetDefaultPage can jump to a fixed page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Attaching this script to a UIScrollView will make it so that it will center itself on the child
/// that is nearest to the scroll view's center.
/// </summary>

public class UICenterOnChild : UICenterOnChildBase
{
	/// <summary>
	/// Indicators matched to children by position in the full child list, inactive children
	/// included. Each dot's tweeners play forward when selected and in reverse otherwise.
	/// </summary>
	public List<UIWidget> PageDots;
    /// <summary>
    /// Page shown when the component is enabled or refreshed; -1 or any negative value turns this
    /// off.
    /// </summary>
    public int defaultPageIndex = - 1;
    /// <summary>
    /// Only chooses the screen dimension used for the paging threshold in Start; the drag axis
    /// itself comes from the scroll view's movement setting.
    /// </summary>
    public bool isHorizontal = true;
    /// <summary>
    /// A position in the grid's child list, or the sibling index when there is no grid, inactive
    /// children included; not a count of active pages.
    /// </summary>
    public int CurrentSelectedIndex
    {
        get
        {
            return closestIndex;
        }
    }
    /// <summary>
    /// On a 1080-pixel-wide screen the horizontal threshold is 1080 / 8 = 135 pixels of drag;
    /// vertically, a 1920-pixel screen needs 960.
    /// </summary>
    override public void Start()
    {
        if (isHorizontal)
        {
            nextPageThreshold = Screen.width / 8f;
        }
        else
        {
            nextPageThreshold = Screen.height / 2f;
        }
        Recenter();
    }
    /// <summary>
    /// Does the same work as OnEnable, so callers can redo the layout and default page while the
    /// component stays enabled.
    /// </summary>
    public void Referesh()
    {
        if (mScrollView)
        {
            mScrollView.centerOnChild = this;
            Recenter();
        }
        UIGrid grid = GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
        StartCoroutine(SetDefaultPage());
    }
    /// <summary>
    /// On the first enable mScrollView may still be unset, so the reattach and recenter are
    /// skipped. Centering then waits for Start, whose Recenter call finds the scroll view.
    /// </summary>
    override public void OnEnable()
    {
        if (mScrollView)
        {
            mScrollView.centerOnChild = this;
            Recenter();
        }
        UIGrid grid = GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
        StartCoroutine(SetDefaultPage());
    }
    /// <summary>
    /// With isFast, springStrength is raised to 10000 only around the CenterOn call and restored
    /// right after.
    /// </summary>
    public IEnumerator SetDefaultPage(bool isFast = false)
    {
        // Yielding a non-null value makes Unity resume this coroutine on the next frame, after the
        // caller's Recenter and Reposition have run.
        yield return true;
        UIGrid grid = GetComponent<UIGrid>();
        if (grid != null && defaultPageIndex > -1)
        {
            List<Transform> list = grid.GetChildList();
            if (defaultPageIndex < list.Count)
            {
                float tempValue = springStrength;
                if (isFast)
                {
                    springStrength = 10000;
                }
                CenterOn(list[defaultPageIndex]);
                springStrength = tempValue;
                // Set after CenterOn so that SelectPageDot and CurrentSelectedIndex report the
                // default page rather than the one Recenter last picked.
                closestIndex = defaultPageIndex;
                SelectPageDot();
            }
            else
            {
                Debug.LogError("Index is out of range for Default Page");
            }
        }
        if (grid != null)
        {
            grid.Reposition();
        }
    }
    /// <summary>
    /// Recenter the draggable list on the center-most child.
    /// </summary>
    [ContextMenu("Execute")]
    override public void Recenter()
    {
        // The lookup and the OnDragFinished subscriptions happen only while mScrollView is unset.
        // Later calls reuse it, so the handlers are not added twice.
        if (mScrollView == null)
        {
            mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);

            if (mScrollView == null)
            {
                Debug.LogWarning(GetType() + " requires " + typeof(UIScrollView) + " on a parent object in order to work", this);
                // Disabling stops further Unity callbacks on this component until it is enabled
                // again.
                enabled = false;
                return;
            }
            else
            {
                if (mScrollView)
                {
                    mScrollView.centerOnChild = this;
                    mScrollView.onDragFinished += OnDragFinished;
                }

                if (mScrollView.horizontalScrollBar != null)
                    mScrollView.horizontalScrollBar.onDragFinished += OnDragFinished;

                if (mScrollView.verticalScrollBar != null)
                    mScrollView.verticalScrollBar.onDragFinished += OnDragFinished;
            }
        }

        // Without a panel there are no world corners to measure from, and without children there
        // is nothing to center on.
        if (mScrollView.panel == null) return;

        Transform trans = transform;

        if (trans.childCount == 0) return;

        // Calculate the panel's center in world coordinates
        Vector3[] corners = mScrollView.panel.worldCorners;
        // Corners 0 and 2 are opposite corners of the panel, so their midpoint is the center
        // whatever the panel's orientation.
        Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;

        // Offset this value by the momentum
        Vector3 momentum = mScrollView.currentMomentum * mScrollView.momentumAmount;
        Vector3 moveDelta = NGUIMath.SpringDampen(ref momentum, 9f, 2f);
        // Shifting against the dampened momentum makes a flicked list settle on the child it is
        // heading toward, not the one under the center now.
        Vector3 pickingPoint = panelCenter - moveDelta * 0.01f;
        float minDistance = float.MaxValue;

        // Determine the most centered object
        Transform closest = null;
        // closestIndex and index are positions in the full child list, inactive children included,
        // while activeIndex counts active children only and activeIndices maps it back to the full
        // list. With children A (inactive), B and C, picking C gives index 2 and activeIndex 1.
        closestIndex = 0;
        int index = 0;
        int activeIndex = 0;
        List<int> activeIndices = new List<int>();

        // A grid supplies its own ordering, which page stepping then follows; otherwise sibling
        // order is used.
        UIGrid grid = GetComponent<UIGrid>();
        List<Transform> childList = null;
        if (grid != null)
        {
            childList = grid.GetChildList();
            int activeCount = 0;
            for (int i = 0; i < childList.Count; i++)
            {
                Transform t = childList[i];
                if (!t.gameObject.activeInHierarchy)
                    continue;
                float sqrDist = Vector3.SqrMagnitude(t.position - pickingPoint);

                // The comparison is strict, so when two children are equally near, the earlier one
                // in the list wins.
                if (sqrDist < minDistance)
                {
                    minDistance = sqrDist;
                    closest = t;
                    closestIndex = i;
                    index = i;
                    activeIndex = activeCount;
                }
                activeIndices.Add(i);
                activeCount++;
            }
        }
        else
        {
            int activeCount = 0;
            for (int i = 0; i < trans.childCount; ++i)
            {
                Transform t = trans.GetChild(i);
                if (!t.gameObject.activeInHierarchy)
                    continue;
                float sqrDist = Vector3.SqrMagnitude(t.position - pickingPoint);

                if (sqrDist < minDistance)
                {
                    minDistance = sqrDist;
                    closest = t;
                    closestIndex = i;
                    index = i;
                    activeIndex = activeCount;
                }
                activeIndices.Add(i);
                activeCount++;
            }
        }

        // Paging applies only during a touch, so calls without one, such as Start, just snap to
        // the nearest child.
        if (nextPageThreshold > 0.0f && UICamera.currentTouch != null)
        {
            if (mCenteredObject != null)
            {
                // A step is added only when the drag has not already carried another child to the
                // center; otherwise that nearer child is kept.
                if (mCenteredObject.transform == closest)
                {
                    Vector3 totalMove = UICamera.currentTouch.totalDelta;
                    // Rotating the screen delta by this object's rotation puts it on the content's
                    // own axes before reading x or y.
                    totalMove = gameObject.transform.rotation * totalMove;

                    float moveAmount = 0;

                    switch (mScrollView.movement)
                    {
                        case UIScrollView.Movement.Horizontal:
                            moveAmount = totalMove.x;
                            break;
                        case UIScrollView.Movement.Vertical:
                            moveAmount = totalMove.y;
                            break;
                        // Magnitude is never negative, so for other movement types only the
                        // previous-page branch below can be taken.
                        default:
                            moveAmount = totalMove.magnitude;
                            break;
                    }

                    // With a 135-pixel threshold, a horizontal drag of -200 passes this test and
                    // goes to the next page, while a drag of 100 keeps the nearest child.
                    if (Mathf.Abs(moveAmount) > nextPageThreshold)
                    {
                        // A positive delta steps back to the previous active child; at the first
                        // page, wrapped content jumps to the last one.
                        if (moveAmount > nextPageThreshold)
                        {
                            //Go to previous page
                            if (childList != null)
                            {
                                if (activeIndex > 0)
                                {
                                    closest = childList[activeIndices[activeIndex - 1]];
                                    closestIndex = activeIndices[activeIndex - 1];
                                }
                                else
                                {
                                    // Past the first page, wrapped content goes round to the last
                                    // active child, and unwrapped content stays on the first.
                                    closest = GetComponent<UIWrapContent>() != null ? childList[activeIndices[activeIndices.Count - 1]] : childList[activeIndices[0]];
                                    closestIndex = childList.IndexOf(closest);
                                }
                            }
                            else
                            {
                                // Without a grid the same stepping uses sibling indices, so
                                // closestIndex stays a sibling index here.
                                if (activeIndex > 0)
                                {
                                    closest = trans.GetChild(activeIndices[activeIndex - 1]);
                                    closestIndex = activeIndices[activeIndex - 1];
                                }
                                else if (GetComponent<UIWrapContent>() == null)
                                {
                                    closest = trans.GetChild(activeIndices[0]);
                                    closestIndex = activeIndices[0];
                                }
                                else
                                {
                                    closest = trans.GetChild(activeIndices[activeIndices.Count - 1]);
                                    closestIndex = activeIndices[activeIndices.Count - 1];
                                }
                            }

                        }
                        else if (moveAmount < -nextPageThreshold)
                        {
                            //Go to Next Page
                            if (childList != null)
                            {
                                // A negative delta steps forward. At the last active child,
                                // unwrapped content stays there and wrapped content returns to the
                                // first.
                                if (activeIndex < activeIndices.Count - 1)
                                {
                                    closest = childList[activeIndices[activeIndex + 1]];
                                    closestIndex = activeIndices[activeIndex + 1];
                                }
                                else if (GetComponent<UIWrapContent>() == null)
                                {
                                    closest = childList[activeIndices[activeIndices.Count - 1]];
                                    closestIndex = activeIndices[activeIndices.Count - 1];
                                }
                                else
                                {
                                    closest = childList[activeIndices[0]];
                                    closestIndex = activeIndices[0];
                                }
                            }
                            else
                            {
                                if (activeIndex < activeIndices.Count - 1)
                                {
                                    closest = trans.GetChild(activeIndices[activeIndex + 1]);
                                    closestIndex = activeIndices[activeIndex + 1];
                                }
                                else if (GetComponent<UIWrapContent>() == null)
                                {
                                    closest = trans.GetChild(activeIndices[activeIndices.Count - 1]);
                                    closestIndex = activeIndices[activeIndices.Count - 1];
                                }
                                else
                                {
                                    closest = trans.GetChild(activeIndices[0]);
                                    closestIndex = activeIndices[0];
                                }
                            }
                        }
                    }
                }
            }
        }
        // The dots are updated from closestIndex before centering, so they show the chosen page
        // and not the nearest one. CenterOn gets the true panel center, not the momentum-shifted
        // picking point.
        SelectPageDot();
        CenterOn(closest, panelCenter);
    }
    void SelectPageDot()
    {
        // Every dot is driven each time, so any earlier highlight reverses and only the dot at
        // closestIndex plays forward.
        for (int i = 0; i < PageDots.Count; i++)
        {
            if (i == closestIndex)
            {
                foreach (UITweener item in PageDots[i].GetComponentsInChildren<UITweener>())
                {
                    item.PlayForward();
                }
            }
            else
            {
                foreach (UITweener item in PageDots[i].GetComponentsInChildren<UITweener>())
                {
                    item.PlayReverse();
                }
            }
        }
    }
}
