/*
 * Runs a four-page tutorial with previous and next buttons, where each button has its own instance
 * with isNext set. Click starts a coroutine that reads the shared static page counter, disables
 * the current page's children and shows the target page half a second later. The coroutine then
 * hides both buttons and starts a camera slide, which Update runs with SmoothStep before bringing
 * the buttons back. Next on page 4 resets page to 1, marks the tutorial as shown and loads scene
 * 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Pre_Next : MonoBehaviour {

	bool lerp;
	/// <summary>
	/// Static, so the previous and next instances share one page number, and it keeps its value
	/// across scene loads, which is why it is set back to 1 before leaving.
	/// </summary>
	static int page=1;
	public bool isNext;
	public GameObject camera;
	public GameObject pre;
	public GameObject next;
	public GameObject page1;
	public GameObject page2;
	public GameObject page3;
	public GameObject page4;
	float startTime,duration,start,end;
	float durationMove=2.5f;
	public Animator closePanelAnimation;
	public GameObject closePanel;

    public void Click()
	{
		// A click is ignored while this instance's camera slide is still running.
		if(!lerp)
		{
			StartCoroutine(clicking());
		}
		
	}


	IEnumerator clicking()
	{
		yield return new WaitForSeconds(0.01f);
		//page 1
		if(page==1)
		{
			if(isNext)
			{
				page++;
				disableAllChild(page1);
				StartCoroutine(enabalePage(page2));
				pre.SetActive(true);
				MoveCamera(camera.transform.localPosition.x,4.63f,durationMove,Time.time);
			}
		}
		//end page 1 
		//page 2
		else if(page==2)
		{
			if(isNext)
			{
				page++;
				disableAllChild(page2);
				StartCoroutine(enabalePage(page3));
				MoveCamera(camera.transform.localPosition.x,9.79f,durationMove,Time.time);
			}
			else
			{
				page--;
				disableAllChild(page2);
				StartCoroutine(enabalePage(page1));
				pre.SetActive(false);
				MoveCamera(camera.transform.localPosition.x,0.1f,durationMove,Time.time);
			}
		}
		//end page 2
		//page 3
		else if(page==3)
		{
			if(isNext)
			{
				page++;
				disableAllChild(page3);
				StartCoroutine(enabalePage(page4));
				MoveCamera(camera.transform.localPosition.x,16.5f,durationMove,Time.time);
			}
			else
			{
				page--;
				disableAllChild(page3);
				StartCoroutine(enabalePage(page2));
				MoveCamera(camera.transform.localPosition.x,4.63f,durationMove,Time.time);
			}
		}
		//end page 3
		//page 4
		else if(page==4)
		{
			if(!isNext)
			{
				page--;
				disableAllChild(page4);
				StartCoroutine(enabalePage(page3));
				MoveCamera(camera.transform.localPosition.x,9.79f,durationMove,Time.time);
			}
			else
			{
				page=1;
				CheckVersion.Instance.tutorialShowed = true;
				SceneManager.LoadScene(0);
			}
		}
        //end page 4

        HideButtons();

    }
	void HideButtons()
	{
		next.SetActive(false);
		pre.SetActive(false);

	}
	IEnumerator enabalePage(GameObject page)
	{
		yield return new WaitForSeconds(0.5f);
		page.SetActive(true);
	}
	void disableAllChild(GameObject page)
	{
		System.Collections.Generic.List<GameObject> children = new System.Collections.Generic.List<GameObject>();
		// Child indices run from 0 to childCount-1, and every child needs a ChangeText component
		// or the diable call fails.
		for(int i=1;i<=page.transform.childCount;i++)
		{
			children.Add(page.transform.GetChild(i-1).gameObject);
		}
		
		foreach(GameObject child in children)
		{
			child.GetComponent<ChangeText>().diable();		
		}
	}
	void MoveCamera(float startX,float endX,float durationTime,float now)
	{
		start =startX;
		end = endX;
		duration = durationTime;
		startTime = now;
		lerp  =true;
	}

    void Update()
	{
		if(lerp)
		{
			// t is the fraction of the slide done: 1.25 s into a 2.5 s move gives 0.5, and
			// SmoothStep clamps t, so any overshoot holds the end x.
			float t = (Time.time-startTime)/duration;
			camera.transform.localPosition =new Vector3(Mathf.SmoothStep(start,end,t),0,-13.5f);
			if(t>=1.0f)
			{
				lerp = false;
				showButton();
			}
		}
		if(Input.GetKeyDown(KeyCode.Escape) && !closePanel.activeInHierarchy){
			closePanel.SetActive(true);
		}
	}
	void Start()
	{
		PrefsManager.leftgames = 6;
	}

	void showButton()
	{
		next.SetActive(true);
		if(page!=1)
		{
			pre.SetActive(true);
		}
	}
	public void CloseGame(bool close){
		if(close)
			Application.Quit();
		else
			closePanelAnimation.Play("PopupBack");
	}
	
}
