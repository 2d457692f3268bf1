/*
 * Once Open supplies a Manager, OnGUI draws a box with a fixed text and a GOT IT button; pressing
 * the button calls manager.Control(5, null) and hides the box until Open is called again.
 */
using System;

using UnityEngine;

class Paper : MonoBehaviour{
	bool isOpen;
	Manager manager = null;
	string paperStr = "''These walls seem different to the one everytime.\nWatch for the sound of the silence. \nI know, i know it will show THE WAY.\nYou are safe. Be not afraid. I am watching. Be systematic and tidy.\n\n Then i can see THE TRUTH again and again clearly. Wake up. WAKE UP!!! \n.''";

	public void Open(Manager m){
		this.manager = m;
		this.isOpen = true;
	}
	
	void OnGUI(){
		if(this.isOpen){
			// Display the box
			GUI.Box(new Rect(Screen.width/2 - 200, Screen.height/2 - 25, 400, 150), 
			        Environment.NewLine + this.paperStr);

			if(GUI.Button(new Rect((Screen.width/2) - 100, (Screen.height/2) + 175, 200, 50), "GOT IT")){
				this.manager.Control(5, null);
				this.isOpen = false;
			}
		}
	}
}
