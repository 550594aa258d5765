/*
 * On each physics step, an entry with a color type moves RankData's current tail object to the
 * position of its own second child, while an empty or other type does nothing.
 */
using UnityEngine;

public class tale : MonoBehaviour {
    public string type;
    void FixedUpdate()
    {
	    switch(type)
	    {
		    case "RED":
			  RankData.instance.taleObject.transform.position =transform.GetChild(1).transform.position;
		    	break;
		    case "BLUE":
			  RankData.instance.taleObject.transform.position =transform.GetChild(1).transform.position;
		    	break;
		    case "GREEN":
			  RankData.instance.taleObject.transform.position =transform.GetChild(1).transform.position;
		    	break;
		    case "YELLOW":
			   RankData.instance.taleObject.transform.position =transform.GetChild(1).transform.position;
		    	break;
		
	    }
    }
}
