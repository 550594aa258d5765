using UnityEngine;

public class backResult : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape reloads the currently loaded scene, so every object in it starts over.
            Application.LoadLevel(Application.loadedLevel);
        }
    }
}
