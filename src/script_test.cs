/*
 * A menu page whose label reads Enabled and logs it on enable.
 */
using UnityEngine;

public class script_test : NGUISimpleMenuPage<script_test> {
	
	public UILabel label;
	public void OnEnable(){
		label.text = "Enabled";
		print("Enabled");
	}

	public void GoNewPage(){

	}
}
