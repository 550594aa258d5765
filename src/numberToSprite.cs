using UnityEngine;

public class numberToSprite : MonoBehaviour {

    [Range(0, 99999)]
    public int number;

    public UISprite[] sprites;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Refreshes every frame, so edits to number show right away.
        SetSprites();
	}

    public void SetSprites()
    {
        int _number = number;
        // Needs at least five sprites, filled from the ones digit up: 4031 gives 1, 3, 0, 4, 0.
        for (int i = 0; i < 5; i++)
        {
            sprites[i].spriteName = (_number % 10).ToString();
            _number = _number / 10;
        }
    }
}
