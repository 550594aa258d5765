/*
 * When the animator leaves this state, this hides the object named ClosePanel, but only in the
 * scenes at build index 0 or 3.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndClosePanel : StateMachineBehaviour
{
	override public void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
	{
		UnityEngine.SceneManagement.Scene activeScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
		if (activeScene.buildIndex == 0 || UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 3)
		{
			GameObject.Find("ClosePanel").SetActive(false);
		}
	}

}
