using UnityEngine;

/// <summary>
/// The start screen's panel and its slide: startAnimation moves the panel from `from` to `distance`
/// along the direction ("up", "down", "left", "right") over `duration` seconds from startTime.
/// </summary>
public class StartSceneManager : MonoBehaviour
{
    public static StartSceneManager instance;
    public Transform panel;
    public bool VerifyCode;

    private Vector3 origin;
    private Vector3 direction;
    private float duration, startTime, distance, from;
    private bool sliding;

    void Awake()
    {
        instance = this;
        origin = panel.localPosition;
    }

    public void startAnimation(float duration, float startTime, float distance, float from, string direction)
    {
        this.duration = duration;
        this.startTime = startTime;
        this.distance = distance;
        this.from = from;
        this.direction = direction == "down" ? -Vector3.up : direction == "left" ? -Vector3.right : direction == "right" ? Vector3.right : Vector3.up;
        sliding = true;
    }

    void Update()
    {
        if (!sliding)
            return;
        float t = Mathf.Clamp01((Time.time - startTime) / duration);
        panel.localPosition = origin + direction * Mathf.Lerp(from, distance, t);
        sliding = t < 1f;
    }
}
