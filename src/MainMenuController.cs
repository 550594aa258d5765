using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The menu's shared state: whether the race is online (a menu opens offline), whether the menu
/// was opened afresh, and whether a dialog is open.
/// </summary>
public class MainMenuController : MonoBehaviour
{
    public static bool isOnline;
    public static bool newMenu;
    public static bool dialogShowed;

    void Awake()
    {
        newMenu = true;
        isOnline = false;
    }

    /// <summary>
    /// Starts the online race.
    /// </summary>
    public void OnClickOnline()
    {
        isOnline = true;
        SceneManager.LoadScene("Town_Highway");
    }
}
