/*
 * Shows a title and a score in two UI text fields, reached through a static accessor that finds
 * the panel in the scene once and caches it.
 */
using UnityEngine;
using UnityEngine.UI;

public class OBDAVIO_ExplosionPanel : MonoBehaviour
{
    private static OBDAVIO_ExplosionPanel _Instance;

    public Text titleText;

	public Text scoreText;

    public static OBDAVIO_ExplosionPanel Instance
    {
        get
        {
            // If no panel is in the scene, Instance returns null and each later access searches
            // again.
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<OBDAVIO_ExplosionPanel>();
            }

            return _Instance;
        }
    }

    void Start () 
    {
		
	}

	public void Show(string text,int score)
	{
        titleText.text = text;
        scoreText.text = score.ToString();
	}
}
