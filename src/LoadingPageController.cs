/*
 * Shows a loading object and loads the scene at build index 1, reporting progress on an NGUI
 * UISlider.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
public class LoadingPageController : MonoBehaviour {
	public GameObject loadingScrennObject;
	public GameObject slider;
	private AsyncOperation async;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void LoadScreen()
	{
		StartCoroutine (LoadingScreen());

	} 
	IEnumerator LoadingScreen()
	{
		loadingScrennObject.SetActive (true);

		async = SceneManager.LoadSceneAsync (1);
		// With activation held back, Unity stops progress at 0.9, so the 0.9 check below fills the
		// slider and lets the scene switch.
		async.allowSceneActivation=false;
		while (!async.isDone)
		{
			slider.GetComponent<UISlider> ().value = async.progress;
			if (async.progress == 0.9f) 
			{
				slider.GetComponent<UISlider> ().value = 1;
				async.allowSceneActivation = true;

			}
			yield return null;
		}
	}
}
