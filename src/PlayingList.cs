using UnityEngine;

public class PlayingList : MonoBehaviour 
{
	
	AudioSource[] sources;

	// Use this for initialization
	void Start () 
	{
		sources = FindSceneObjectsOfType (typeof(AudioSource)) as AudioSource[];	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyUp(KeyCode.A)){
			foreach(AudioSource source in sources){
				if(source.isPlaying)
					Debug.Log(source.name+ " is playing " + source.clip.name);
			}
			Debug.Log("---------------------------");
			// Pauses the editor after the dump; only sources found at Start are listed.
			Debug.Break();
		}
		
	}
}
