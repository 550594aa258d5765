using System;
using UnityEngine;

/// <summary>
/// Settings for an animated menu.
/// The menu state can be: Opening > Opened > Closing > Closed
/// </summary>
public class PrivarenMenu : MonoBehaviour
{
    /// <summary>
    /// States follow the order Opening, Opened, Closing, Closed, numbered 0 to 3 in that order.
    /// </summary>
    public enum MenuState
    {
        Opening = 0,
        Opened = 1,
        Closing = 2,
        /// <summary>
        /// Unity saves enum fields by their number, so renumbering changes what a saved MenuState
        /// value means.
        /// </summary>
        Closed = 3
    }

    /// <summary>
    /// Identifier for the menu.
    /// </summary>
    public String menuId;
    /// <summary>
    /// If true, it will destory the gameobject when closed.
    /// </summary>
    public bool destroyWhenClosed;
    /// <summary>
    /// If true, it will not close when another menu is opened.
    /// </summary>
    public bool mustStayOpened;
    /// <summary>
    /// Animations played when the menu opens.
    /// </summary>
    public AnimationClip[] openAnimations;
    /// <summary>
    /// Animations played when the menu closes.
    /// </summary>
    public AnimationClip[] closeAnimations;
    /// <summary>
    /// Tweener used to animate the menu.
    /// </summary>
    public UITweener tweener;
    /// <summary>
    /// Second tweener used to animate the menu.
    /// </summary>
    public UITweener secondaryTweener;

    /// <summary>
    /// Forces the system to use the animation system by default if the Tweener is not set.
    /// </summary>
    public bool useDefaultIfNoTweener;
}
