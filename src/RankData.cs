/*
 * Builds player entries for a ranking view from a prefab. createPlayer instantiates an entry and
 * styles it by a type code, with 1–4 as colored players, 5 as unknown and 6 as the user. For types
 * 1–4 it also creates a tail object under the LineRanking object via createTail. The static
 * instance and the shared taleObject field let each entry's tale component move that tail on every
 * physics step.
 */
using UnityEngine;

public class RankData : MonoBehaviour {

	public GameObject player;
	
	public Sprite Splayer1;
	
	public Sprite Splayer2;
	
	public Sprite Splayer3;
	
	public Sprite Splayer4;
	
	public Sprite Sunknown;
	
	public Sprite unkownBack;
	
	public Color name1;
	
	public Color name2;
	
	public Color name3;
	
	public Color name4;
	
	public Color name5;
	
	/// <summary>
	/// Scratch references set again on each createPlayer call: the entry's first grandchild image
	/// and its second grandchild name text.
	/// </summary>
	GameObject PersonUi,nameText;
	
	public GameObject line;

	public GameObject taleObject;
	public Sprite tale1; 	
	public Sprite tale2; 	
	public Sprite tale3; 	
	public Sprite tale4;
	bool created;
	/// <summary>
	/// Assigned in Awake, so the last RankData to wake is the one every tale component uses.
	/// </summary>
	public static RankData instance;
	void Awake()
	{
		instance = this;
		line  = GameObject.Find("LineRanking");
	}
	
	
	public GameObject createPlayer(Vector2 position, int type, string name){
		
		GameObject Player = Instantiate(player);
	    PersonUi = Player.transform.GetChild(0).transform.GetChild(0).gameObject;
		
		nameText = Player.transform.GetChild(0).transform.GetChild(1).gameObject;
		
		// Type 1 keeps the prefab's own sprite, and types 5 and 6 get no tale type, so their tale
		// component does nothing.
		switch(type)
		{
		 case 1 :
		   nameText.GetComponent<UnityEngine.UI.Text>().color = name1;
		   Player.GetComponent<tale>().type = "RED";
		   break;
		 case 2 :	
		   Player.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = Splayer2;	   
		    nameText.GetComponent<UnityEngine.UI.Text>().color = name2;
			 Player.GetComponent<tale>().type = "BLUE";
		    break;
			
		 case 3 :
		    
		    Player.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = Splayer3;	
		    nameText.GetComponent<UnityEngine.UI.Text>().color = name3;
			 Player.GetComponent<tale>().type = "GREEN";
		    break;
			
		 case 4 :
			
		   Player.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = Splayer4;
			
		   nameText.GetComponent<UnityEngine.UI.Text>().color = name4;
            Player.GetComponent<tale>().type = "YELLOW";
		    break;
			
		 case 5 :
		    Player.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = Sunknown;
		    PersonUi.GetComponent<UnityEngine.UI.Image>().sprite = unkownBack;
			nameText.GetComponent<UnityEngine.UI.Text>().color = name5;
		    break;
			
		 case 6 ://user
		    Player.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = Sunknown;
			Player.transform.GetChild(0).transform.GetChild(2).GetComponent<UnityEngine.UI.Image>().enabled=true;
		    PersonUi.GetComponent<UnityEngine.UI.Image>().sprite = unkownBack;
			nameText.GetComponent<UnityEngine.UI.Text>().color = name5;
		    break;
		
		}
		if(type>0 && type<5)
		{
			createTail(type);
		}
	   // Only type 0 leaves the clone unnamed and unparented at its prefab position, and it is
	   // still returned.
	   if(type!=0){
		nameText.GetComponent<UnityEngine.UI.Text>().text = name;
	    Player.transform.SetParent(gameObject.transform);
	    Player.transform.localScale = new Vector3(1,1,1);
	    Player.transform.localPosition= position;
	    }
	  return Player;
		
	   
	}
	
	public void createTail(int whitch){
		// Each call replaces taleObject, so the tale components of all entries move this newest
		// tail.
		taleObject = Instantiate(Resources.Load("tale")) as GameObject;
	    switch(whitch)
		{
		case 1:
			taleObject.GetComponent<UnityEngine.UI.Image>().sprite = tale1;
			break;
		case 2:
			taleObject.GetComponent<UnityEngine.UI.Image>().sprite = tale2;
			break;
		case 3:
			taleObject.GetComponent<UnityEngine.UI.Image>().sprite = tale3;
			break;
		case 4:
			taleObject.GetComponent<UnityEngine.UI.Image>().sprite = tale4;
			break;
		
		}
		taleObject.transform.SetParent(line.transform);
		// The negative x scale mirrors the tail horizontally.
		taleObject.transform.localScale = new Vector3(-1,1,1);
		created = true;
	  } 
}
