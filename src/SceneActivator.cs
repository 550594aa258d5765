using UnityEngine;

public class SceneActivator : MonoBehaviour {
    public static SceneActivator instance;

    public GameObject SoccerMenu, SoccerField;

    // Use this for initialization
    void Start () {
    }
	
	// Update is called once per frame
	void Update () {
        
    }

    public void Awake()
    {
        instance = this;
        
        // The field starts hidden, so only the menu shows until something activates it; the field
        // reference must be assigned in the scene or this throws.
        SoccerField.SetActive(false);
    }
}
