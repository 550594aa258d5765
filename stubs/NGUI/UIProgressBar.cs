// Stand-in for NGUI's UIProgressBar and UISlider (the NGUI plug-in is not available here): a value held
// in 0..1, and the drag-finished callback that scroll bars raise.
using System;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    float mValue = 1f;

    /// <summary>Raised when a drag on the bar ends (a scroll view's bars raise it).</summary>
    public Action onDragFinished;

    public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar
{
}
