using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FillTest : MonoBehaviour
{

	public Text timer;

	private float time = 180;
	// Start is called before the first frame update
	void Start()
	{
		StartCoroutine(Timer());
	}

	// Update is called once per frame
	void Update()
	{
		time = Mathf.MoveTowards(time, 0f, Time.deltaTime);
		// The cast truncates toward zero, so 179.6 shows as 179.
		timer.text = ((int)time).ToString();
	}

	IEnumerator Timer()
	{
		for (int i = 0; i < 180; i++)
		{
			GetComponent<Slider>().value += 0.01f;
			// Each step adds 0.01. Slider.value clamps to its min and max.
			yield return new WaitForSeconds(1.8f);
		}
	}
}
