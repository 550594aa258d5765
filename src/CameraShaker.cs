/*
 * Jitters this object's local position in a coroutine. Start runs one shake with the inspector
 * values, and Shaker starts no shake after game over.
 */
using UnityEngine;
using System.Collections;

public class CameraShaker : MonoBehaviour {

	public bool isShaking;
	public int _duration;
    public float _magnitude;

	void Start(){
		Shaker (_duration, _magnitude);
	}

	IEnumerator Shake(int duration, float magnitude)
	{
		Vector3 originalPos = transform.localPosition;

		if (isShaking) {
			// With isShaking the jitter never ends; otherwise each of duration steps takes 0.1 s,
			// so duration 10 lasts about 1 s.
			while (true) {
				float x = Random.Range (-.5f, .5f) * magnitude;
				float y = Random.Range (-.5f, .5f) * magnitude;
				float z = Random.Range (-.5f, .5f) * magnitude;

				// The random offset replaces the whole local position, so it is centred on the
				// local origin rather than on originalPos.
				transform.localPosition = new Vector3 (x, y, z); 

				yield return new WaitForSeconds (.05f);

				transform.localPosition = originalPos; 

				yield return new WaitForSeconds (.05f);
			}
		} else {
			for (int i = 0; i < duration; i++) {
				float x = Random.Range (-.5f, .5f) * magnitude;
				float y = Random.Range (-.5f, .5f) * magnitude;
				float z = Random.Range (-.5f, .5f) * magnitude;

				transform.localPosition = new Vector3 (x, y, z); 

				yield return new WaitForSeconds (.05f);

				transform.localPosition = originalPos; 

				yield return new WaitForSeconds (.05f);
			}
		}
	}

	public void Shaker(int duration, float magnitude){

		if (!OBDAVIO_GameplayHandler.Instance.isGameover) {
			StartCoroutine (Shake (duration, magnitude));
		}
	}
}
