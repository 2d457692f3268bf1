/*
 * Draws an image and three toggle buttons for anti-aliasing, ambient occlusion and shadows, each
 * labelled with its current true or false value. CONTINUE writes each choice to PlayerPrefs under
 * the keys fxaa, ssao and shadows as the string "true" or "false", then loads scene index 1.
 */
using UnityEngine;

class Intro : MonoBehaviour{
	
	public Texture2D gfxOpt;
	/// <summary>
	/// All three options start on and stay only in memory until CONTINUE saves them.
	/// </summary>
	bool fxaa = true;
	bool ssao = true;
	bool shadows = true;
	
	void OnGUI(){
		GUI.DrawTexture(new Rect(Screen.width/2 - 256, Screen.height/2 - 256, 512, 512), this.gfxOpt);

		if(GUI.Button(new Rect((Screen.width/2) - 100, (Screen.height/2) + 0, 200, 50), 
		              "Anti-aliasing: " + this.fxaa.ToString())){
			if(this.fxaa){
				this.fxaa = false;
			}
			else{
				this.fxaa = true;
			}
		}
		
		if(GUI.Button(new Rect((Screen.width/2) -225, (Screen.height/2) - 75, 200, 50), 
		              "Ambient-Occulusion: " + this.ssao.ToString())){
			if(this.ssao){
				this.ssao = false;
			}
			else{
				this.ssao = true;
			}
		}
		
		if(GUI.Button(new Rect((Screen.width/2) + 25, (Screen.height/2) - 75, 200, 50), 
		              "Shadows: " + this.shadows.ToString())){
			if(this.shadows){
				this.shadows = false;
			}
			else{
				this.shadows = true;
			}
		}

		if(GUI.Button(new Rect((Screen.width/2) - 100, (Screen.height/2) + 110, 200, 75), "CONTINUE")){
			if(this.fxaa){
				PlayerPrefs.SetString("fxaa", "true");
			}
			else{
				PlayerPrefs.SetString("fxaa", "false");
			}
			
			if(this.ssao){
				PlayerPrefs.SetString("ssao", "true");
			}
			else{
				PlayerPrefs.SetString("ssao", "false");
			}
			
			if(this.shadows){
				PlayerPrefs.SetString("shadows", "true");
			}
			else{
				PlayerPrefs.SetString("shadows", "false");
			}

			// The PlayerPrefs writes come first, so they are stored by the time scene 1 loads.
			Application.LoadLevel(1);
		}
	}
}
