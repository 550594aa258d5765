// Stand-in for the menu-page base classes the game's NGUI menus use (that plug-in is not available here):
// a page is its GameObject; Show and Hide activate and deactivate it (a page with a TweenAlpha fades in, or fades
// out before it goes inactive); Instance is the page of type T.
using UnityEngine;

public abstract class Menu<T> : MonoBehaviour where T : Menu<T>
{
    static T instance;

    /// <summary>
    /// The page of type T: the one that last woke, or else the first found in the scene, inactive ones
    /// included (a page that starts hidden never wakes until it is first shown).
    /// </summary>
    public static T Instance
    {
        get
        {
            if (instance == null) instance = FindPage();
            return instance;
        }
    }

    static T FindPage()
    {
        foreach (var root in Engine.Roots())
        {
            var page = root.GetComponentInChildren<T>(true);
            if (page != null) return page;
        }
        return null;
    }

    public static void Show() { SetShown(true); }
    public static void Hide() { SetShown(false); }

    static void SetShown(bool shown)
    {
        var page = Instance;
        if (page == null) { Debug.LogError("No " + typeof(T).Name + " page in the scene to " + (shown ? "show" : "hide") + "."); return; }
        var fade = page.GetComponent<TweenAlpha>();
        if (fade == null || (!shown && !page.gameObject.activeInHierarchy)) { page.gameObject.SetActive(shown); return; }
        if (shown) page.gameObject.SetActive(true);
        if (shown) fade.PlayForward(); else fade.PlayReverse();
        fade.ResetToBeginning();
        if (!shown) page.StartCoroutine(DeactivateWhenFaded(fade));
    }

    // A page with a TweenAlpha stays up while it fades out, then goes inactive unless it was shown again.
    static System.Collections.IEnumerator DeactivateWhenFaded(TweenAlpha fade)
    {
        while (fade.enabled) yield return null;
        if (fade.tweenFactor <= 0f) fade.gameObject.SetActive(false);
    }

    /// <summary>The device's back: hides this page unless the page says otherwise.</summary>
    public virtual void OnBackPressed() { Hide(); }

    // Taken before the page's own Awake (which a page may declare without hiding this).
    internal override void EngineAwake() { instance = (T)this; }
}

/// <summary>An NGUI menu page: a Menu whose page is its GameObject.</summary>
public abstract class NGUISimpleMenuPage<T> : Menu<T> where T : Menu<T>
{
}
