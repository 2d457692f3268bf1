/*
 * Shows the same kind of keypad as Chest, but the entry holds seven digits and a correct entry
 * calls manager.Control(7, null) before hiding. Open stores the Manager and shows the keypad,
 * OnGUI draws one X per digit and routes button presses, AddNumber refuses any digit past the
 * seventh, and CL empties the entry. A wrong full entry is cleared with a message, and a short one
 * only gets a message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

class ChestX : MonoBehaviour{
	bool isOpen;
	Manager manager = null;
	string msg = "Please enter the password!";
	/// <summary>
	/// Entered digits in order, never more than seven because of the check in AddNumber.
	/// </summary>
	List<byte> numbs = new List<byte>();
	
	public void Open(Manager m){
		this.manager = m;
		this.isOpen = true;
	}
	
	void OnGUI(){
		if(this.isOpen){
			// Display the box
			GUI.Box(new Rect(Screen.width/2 - 250, Screen.height/2 - 300, 500, 600), 
			        Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine + this.msg);
			
			// Display the result
			if(this.numbs.Count > 0){
				GUILayout.BeginHorizontal();
				for(int n = 0; n < this.numbs.Count; n++){
					// Xs start 50 pixels left of center and step 50 to the right, so the seventh
					// sits 250 right of center.
					GUI.Label(new Rect(Screen.width/2 - 50 + (n * 50), Screen.height/2 + 200, 500, 50), "X");
				}
				GUILayout.EndHorizontal();
			}
			
			// Display the buttons
			if(GUI.Button(new Rect((Screen.width/2) - 175, (Screen.height/2) - 150, 100, 50), "1")){
				this.AddNumber(1);
			}
			if(GUI.Button(new Rect((Screen.width/2) - 50, (Screen.height/2) - 150, 100, 50), "2")){
				this.AddNumber(2);
			}
			if(GUI.Button(new Rect((Screen.width/2) + 75, (Screen.height/2) - 150, 100, 50), "3")){
				this.AddNumber(3);
			}
			if(GUI.Button(new Rect((Screen.width/2) - 175, (Screen.height/2) - 50, 100, 50), "4")){
				this.AddNumber(4);
			}
			if(GUI.Button(new Rect((Screen.width/2) - 50, (Screen.height/2) - 50, 100, 50), "5")){
				this.AddNumber(5);
			}
			if(GUI.Button(new Rect((Screen.width/2) + 75, (Screen.height/2) - 50, 100, 50), "6")){
				this.AddNumber(6);
			}
			if(GUI.Button(new Rect((Screen.width/2) - 175, (Screen.height/2) + 50, 100, 50), "7")){
				this.AddNumber(7);
			}
			if(GUI.Button(new Rect((Screen.width/2) - 50, (Screen.height/2) + 50, 100, 50), "8")){
				this.AddNumber(8);
			}
			if(GUI.Button(new Rect((Screen.width/2) + 75, (Screen.height/2) + 50, 100, 50), "9")){
				this.AddNumber(9);
			}
			if(GUI.Button(new Rect((Screen.width/2) - 175, (Screen.height/2) + 150, 100, 50), "OK")){
				this.OK ();
			}
			if(GUI.Button(new Rect((Screen.width/2) - 50, (Screen.height/2) + 150, 100, 50), "0")){
				this.AddNumber(0);
			}
			if(GUI.Button(new Rect((Screen.width/2) + 75, (Screen.height/2) + 150, 100, 50), "CL")){
				this.Clear ();
			}
		}
	}
	
	void OK(){
		if(this.numbs.Count != 7){
			this.msg = "Password must be 7 numbers!";
			return;
		}
		
		// Checks all seven positions; any mismatch falls through to the else branch.
		if(this.numbs[0] == 7 && this.numbs[1] == 6 && this.numbs[2] == 5 && this.numbs[3] == 8
		   && this.numbs[4] == 4 && this.numbs[5] == 5 && this.numbs[6] == 5){
			this.manager.Control(7, null);

			// The digits stay in numbs after success, so reopening shows a full entry.
			this.isOpen = false;
		}
		else{
			this.msg = "Wrong password!";
			this.numbs.Clear ();
		}
	}
	
	void Clear(){
		this.numbs.Clear();
		this.msg = "Please re-enter the password!";
	}
	
	void AddNumber(byte number){
		// Stops at seven; further presses only reset the message.
		if(this.numbs.Count >= 7){
			this.msg = "Password must be 7 numbers!";
			return;
		}
		
		this.numbs.Add (number);
	}
}
