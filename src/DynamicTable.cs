/*
 * Holds a label and a grid; SetTable changes only the label's text.
 */
using UnityEngine;
using UnityEngine.UI;

public class DynamicTable : MonoBehaviour {

    public UILabel lable;
    public UIGrid table;
	
	public void SetTable(string tableLable){
		lable.text = tableLable;       
    }
}
