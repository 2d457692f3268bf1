/*
 * Mirrors the public state flag every frame: true activates open and deactivates closed, false
 * does the reverse; Set only stores two sound sources for other code to play.
 */
using UnityEngine;

 class Door : MonoBehaviour{
	
	public AudioSource S1;
	public AudioSource S2;

	public bool state = false;
	public GameObject open;
	public GameObject closed;

	public void Set(AudioSource s1, AudioSource s2){
		this.S1 = s1;
		this.S2 = s2;
	}

	void Update(){
		if(this.state){
			this.open.SetActive(true);
			this.closed.SetActive(false);
		}
		else{
			this.open.SetActive(false);
			this.closed.SetActive(true);
		}
	}
}
