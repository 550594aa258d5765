using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The first scene's check: a run whose tutorial was not shown yet goes to the tutorial (scene 3),
/// any other to the menu (scene 1). tutorialShowed is kept as a pref.
/// </summary>
public class CheckVersion : MonoBehaviour
{
    public static CheckVersion Instance;

    public bool tutorialShowed
    {
        get { return PlayerPrefs.GetInt("tutorialShowed", 0) == 1; }
        set { PlayerPrefs.SetInt("tutorialShowed", value ? 1 : 0); }
    }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        SceneManager.LoadScene(tutorialShowed ? 1 : 3);
    }
}
