using UnityEngine;

public class FlyDemo : MonoBehaviour {

	Transform t;
	float time = 0f;
	public float Speed = 1f, Height = 1f;
	// Use this for initialization
	void Start () {
		t = transform;
	}
	
	// Update is called once per frame
	void Update () {
		time += Time.deltaTime;
		// Z swings between -Height and Height with a period of 2π·Speed seconds.
		t.localPosition = new Vector3(0, 0, Mathf.Cos(time / Speed) * Height);

	}
}
