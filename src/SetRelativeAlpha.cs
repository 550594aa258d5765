/*
 * Fades a UI widget, either target or this object's own, by its distance to origin.
 */
using UnityEngine;

public class SetRelativeAlpha : MonoBehaviour {


	public Transform origin;
	private UIWidget widget;

	public UIWidget target;

	void Start () {
		if(target != null){

			widget = target;
		}else{
			
			widget = GetComponent<UIWidget>();
		}
	}
	
	void Update () {
	
		float distance = Vector3.Distance(transform.position, origin.position);

		float myAlpha = 0;

		// Within 0.9 alpha is set to 1 at once; up to 1.3 it eases toward 1.9 minus distance (1.0
		// gives 0.9), and beyond that toward 0.
		if(distance > 0.9f){

			if(distance > 1.3f){

				myAlpha = 0;

			}else{

				myAlpha = 1.9f - distance;
			}


			widget.alpha = Mathf.MoveTowards(widget.alpha, myAlpha, Mathf.Abs(widget.alpha - myAlpha) * 10 * Time.deltaTime);

		}else{

			widget.alpha = 1;

		}

	}
}
