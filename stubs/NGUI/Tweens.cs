// Stand-in for NGUI's UITweener and TweenAlpha (the NGUI plug-in is not available here): an enabled tweener
// moves its factor toward 1 (forward) or 0 (reverse) over duration seconds after its delay, then disables itself.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float delay;
    public float duration = 1f;
    float factor;
    bool forward = true;
    bool begun;
    float startTime;

    /// <summary>How far the tween has played, 0 (beginning) to 1 (end).</summary>
    public float tweenFactor { get { return factor; } }

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }
    void Play(bool playForward) { forward = playForward; enabled = true; }

    /// <summary>Back to the start of the current direction; the delay applies again.</summary>
    public void ResetToBeginning()
    {
        begun = false;
        factor = forward ? 0f : 1f;
        OnUpdate(factor, false);
    }

    // NGUI tweens run on real time, so they also play while the game is paused (timeScale 0).
    internal override void EngineFrame(float deltaTime)
    {
        if (!enabled) return;
        float now = Time.unscaledTime;
        if (!begun) { begun = true; startTime = now - Time.unscaledDeltaTime + delay; }
        if (now < startTime) return;
        float elapsed = Mathf.Min(Time.unscaledDeltaTime, now - startTime);
        float step = duration > 0f ? elapsed / duration : 1f;
        factor = Mathf.Clamp01(factor + (forward ? step : -step));
        bool finished = forward ? factor >= 1f : factor <= 0f;
        OnUpdate(factor, finished);
        if (finished) enabled = false;
    }

    /// <summary>Applies the tween at factor (0..1).</summary>
    protected abstract void OnUpdate(float factor, bool isFinished);
}

/// <summary>Fades the widget or panel on its object from 'from' to 'to'.</summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;
    float mValue = 1f;

    public float value
    {
        get { var rect = GetComponent<UIRect>(); return rect != null ? rect.alpha : mValue; }
        set { mValue = Mathf.Clamp01(value); var rect = GetComponent<UIRect>(); if (rect != null) rect.alpha = mValue; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }
}
