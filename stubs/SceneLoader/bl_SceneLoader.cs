// Stand-in for the scene loader plug-in's bl_SceneLoader (the plug-in is not available here): LoadLevel loads a
// scene through SceneManager, at once, or with loadAsync through LoadSceneAsync while `progress` follows it
// (0..1); additive asks for LoadSceneMode.Additive; keepLoader keeps the loader's object across the load.
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class bl_SceneLoader : MonoBehaviour
{
    public float progress;
    public bool isLoading;

    public void LoadLevel(string level, bool loadAsync, bool additive, bool keepLoader)
    {
        if (isLoading) return;
        if (keepLoader) DontDestroyOnLoad(gameObject);
        var mode = additive ? LoadSceneMode.Additive : LoadSceneMode.Single;
        progress = 0f;
        if (!loadAsync)
        {
            SceneManager.LoadScene(level, mode);
            return;
        }
        isLoading = true;
        StartCoroutine(Loading(SceneManager.LoadSceneAsync(level, mode)));
    }

    IEnumerator Loading(AsyncOperation operation)
    {
        while (!operation.isDone)
        {
            progress = operation.progress;
            yield return null;
        }
        progress = 1f;
        isLoading = false;
    }
}
