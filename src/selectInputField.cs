/*
 * Focuses its input field when enabled; convertTOFa passes the field's text through Fa.faConvert,
 * shows the result in txt and stores it in the static name.
 */
using UnityEngine;
using UnityEngine.UI;

public class selectInputField : MonoBehaviour
{
    public GameObject txt;
    public static string name;
    // Use this for initialization
    void OnEnable()
    {
        gameObject.GetComponent<InputField>().Select();
    }

    public void convertTOFa()
    {
        txt.GetComponent<Text>().text = Fa.faConvert(GetComponent<InputField>().text);
        name = Fa.faConvert(GetComponent<InputField>().text);
    }
}
