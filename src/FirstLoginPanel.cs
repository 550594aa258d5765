/*
 * First-login choice page that sets "Registered" to 1 in PlayerPrefs on Start. Guest reveals the
 * main menu Buttons object found by scene path, sign-up opens RegisterPanel, and back quits.
 */
using UnityEngine;

public class FirstLoginPanel : NGUISimpleMenuPage<FirstLoginPanel>
{
    public GameObject menuItems;
    void Start()
    {
        PlayerPrefs.SetInt("Registered", 1);
    }

    public void OnClickGuest()
    {
        GetComponent<TweenAlpha>().delay = 0;
        GameObject.Find("UI Root/MenuManager/MainMenuPrefab/Buttons").SetActive(true);
        Hide();
    }
    public void OnClickSignUp()
    {
        Hide();
        NGUISimpleMenuPage<RegisterPanel>.Show();
    }
    public override void OnBackPressed()
    {
        Application.Quit();
    }
}
