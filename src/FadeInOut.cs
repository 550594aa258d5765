/*
 * Caches the Animator at Start and fires its FadeOut trigger when asked.
 */
using UnityEngine;

public class FadeInOut : MonoBehaviour
{
    Animator anim;
    void Start()
    {
        anim = GetComponent<Animator>();
    }

    public void FadeOut()
    {
        anim.SetTrigger("FadeOut");
    }
}
