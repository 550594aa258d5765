/*
 * When a Bot-tagged collider enters, this zone passes its sibling marker positions to the Bot_Mind
 * on that collider's parent so the bot can pick its turn.
 */
using UnityEngine;

public class Bot_React : MonoBehaviour {

	void OnTriggerEnter(Collider col)
	{
		if(col.tag == "Bot")
		{
			// Only a zone named botReactStart counts as a first pass; a zone with any other name
			// sends the second-pass runaway2 target.
			if (this.name == "botReactStart")
			{
				col.transform.parent.GetComponent<Bot_Mind>().CrashOrNot( false, this.transform.parent.Find("runaway").transform.localPosition, this.transform.parent.Find("crash").transform.localPosition , Vector3.zero );
			}
			else
			{
			    col.transform.parent.GetComponent<Bot_Mind>().CrashOrNot( true, this.transform.parent.Find("runaway2").transform.localPosition, this.transform.parent.Find("crash").transform.localPosition , this.transform.parent.Find("runaway2").transform.localPosition );
			}
			
		}
		
	}
}
