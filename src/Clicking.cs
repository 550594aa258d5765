/*
 * On pointer release, copies verifyCode into StartSceneManager's VerifyCode and starts its "up"
 * animation.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Clicking : MonoBehaviour, IPointerUpHandler, IEventSystemHandler
{
    public bool verifyCode;

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!verifyCode)
        {
            StartSceneManager.instance.VerifyCode = false;
            // Same call as the verify branch except for the third argument, 105 here versus 160
            // there.
            StartSceneManager.instance.startAnimation(0.4f, Time.time, 105f, 0f, "up");
        }
        else
        {
            StartSceneManager.instance.VerifyCode = true;
            StartSceneManager.instance.startAnimation(0.4f, Time.time, 160f, 0f, "up");
        }
    }
}
