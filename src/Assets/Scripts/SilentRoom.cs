/*
 * Keeps a second room's flags and copies them each frame onto its light, paper and case objects.
 * Control id 0 flips the door's state without playing a sound, while ids 1, 2 and 3 only ever
 * switch the light, paper and case on. Kill defers destruction to the next Update.
 */
using UnityEngine;

class SilentRoom : MonoBehaviour{

	bool killed = false;
	public GameObject c1_Light;
	bool c1_Light_State = false;
	public Door ld;
	public GameObject c2_Paper;
	public Paper c2_PaperS;
	bool c2_Paper_State = false;
	public GameObject c3_Case;
	public ChestX c3_CaseS;
	bool c3_Case_State = false;

	void Update(){
		if(this.killed){
			Destroy(this.gameObject);
			return;
		}
		
		this.c1_Light.SetActive(this.c1_Light_State);
		this.c2_Paper.SetActive(this.c2_Paper_State);
		this.c3_Case.SetActive(this.c3_Case_State);
	}
	
	public void Control(uint id, object arg = null){
		switch(id){
		case 0:
			if(this.ld.state){
				this.ld.state = false;
			}
			else{
				this.ld.state = true;
			}
			break;
		case 1:
			this.c1_Light_State = true;
			break;
		case 2:
			this.c2_Paper_State = true;
			break;
		case 3:
			this.c3_Case_State = true;
			break;
		}
	}
	
	public void Kill(){
		this.killed = true;
	}
}
