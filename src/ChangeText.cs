/*
 * Start copies text into the Text of the first child and of that child's first child; diable fades
 * both through FadeInOut and deactivates the parent one second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChangeText : MonoBehaviour
{
    public string text;
    // Use this for initialization
    void Start () {
        transform.GetChild(0).GetComponent<Text>().text = text;
        transform.GetChild(0).GetChild(0).GetComponent<Text>().text = text;
    }
    public void diable()
    {
        transform.GetChild(0).gameObject.GetComponent<FadeInOut>().FadeOut();
        transform.GetChild(0).gameObject.transform.GetChild(0).GetComponent<FadeInOut>().FadeOut();
        StartCoroutine(disable());
    }
    IEnumerator disable()
    {
        yield return new WaitForSeconds(1);
        // Hides the whole parent, not only this object.
        transform.parent.gameObject.SetActive(false);
    }
}
