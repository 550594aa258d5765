/*
 * Shows loadingScreenObj and loads build index 1 with activation held until progress reaches 0.9,
 * then fills the uGUI Slider and allows the switch.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour {
	public GameObject loadingScreenObj;
	public Slider slider;
	private AsyncOperation async;


	public void LoadScreen()
	{
		StartCoroutine (LoadingScreenLogic());

	} 
	IEnumerator LoadingScreenLogic()
	{
		loadingScreenObj.SetActive (true);
		async = SceneManager.LoadSceneAsync (1);
		async.allowSceneActivation=false;
		while (!async.isDone)
		{
			slider.value = async.progress;
			if (async.progress == 0.9f) 
			{
				slider.value = 1;
				async.allowSceneActivation = true;

			}
			yield return null;
		}
	}

}
