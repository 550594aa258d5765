/*
 * Keeps the screen awake while it is being touched, and hands sleep back to the system setting
 * once more than sleepTimeOut units of InstanceManager.Instance.now pass without a touch.
 */
using UnityEngine;

public class ScreenSleepTimeoutController : MonoBehaviour {
    
    public int lastTouchTime;
    private bool init;
    public int sleepTimeOut = 60;

    // Use this for initialization
    void Start () {
        init = false;
        lastTouchTime = InstanceManager.Instance.now;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
	
	// Update is called once per frame
	void Update () 
    {
        // Nothing is checked until initial() has run.
        if (!init)
        {
            return;
        }

        if (Input.touchCount > 0)
        {
            lastTouchTime = InstanceManager.Instance.now;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
        else
        {
            // Only after this point can the device's own sleep timer dim the screen.
            if (InstanceManager.Instance.now - lastTouchTime > sleepTimeOut)
            {
                // sleep the screen
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
            }

        }
	}

    public void initial()
    {
        lastTouchTime = InstanceManager.Instance.now;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        init = true;
    }

}
