/*
 * Swaps the profile panel for a name-change panel showing the nickname through Fa.faConvert;
 * HideChangeName reverses the swap, both via OnlinePanelManager.instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class showChangeName : MonoBehaviour
{
    public GameObject _name;
    public GameObject inputField;
    public GameObject txt;

    public void changeName()
    {
        OnlinePanelManager.instance.profilePanel.SetActive(false);

        _name.SetActive(true);
        txt.GetComponent<Text>().text = Fa.faConvert(UserDataInit.playerNickName);
    }

    public void HideChangeName()
    {
        OnlinePanelManager.instance.profilePanel.SetActive(true);
        _name.SetActive(false);
    }
}
