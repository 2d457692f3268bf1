/*
 * Holds one room's objects and progress flags; Control sets the flags and Update copies them onto
 * the objects' active state each frame. Id 0 toggles the door chosen by arg (1, 2 or 3) and plays
 * a close or open sound; ids 1 to 4 switch on the light, chest, pictures and key, and id 3 also
 * hides the chest. Kill marks the room so that its next Update destroys the GameObject.
 */
using UnityEngine;

class NormalRoom : MonoBehaviour{

	bool killed = false;
	public GameObject c1_Light;
	bool c1_Light_State = false;
	public Door d1;
	public Door d2;
	public Door ld3;
	public GameObject c2_Chest;
	public Chest c2_ChestS;
	bool c2_Chest_State = false;
	public GameObject c3_Pictures_1;
	public GameObject c3_Pictures_2;
	bool c3_Pictures_State = false;
	public GameObject c4_Key;
	public bool c4_Key_State = false;

	/// <summary>
	/// Gives all three doors the Manager's openDoor and closeDoor sources; this must happen before
	/// Control(0, ...), which plays sounds through S1 and S2.
	/// </summary>
	public void Set(Manager m){
		this.d1.Set(m.openDoor, m.closeDoor);
		this.d2.Set(m.openDoor, m.closeDoor);
		this.ld3.Set(m.openDoor, m.closeDoor);
	}
	
	void Update(){
		if(this.killed){
			Destroy(this.gameObject);
			return;
		}
		
		this.c1_Light.SetActive(this.c1_Light_State);
		this.c2_Chest.SetActive(this.c2_Chest_State);
		this.c3_Pictures_1.SetActive(this.c3_Pictures_State);
		// The two picture objects alternate: the second shows until id 3 arrives, the first after
		// it.
		this.c3_Pictures_2.SetActive(!this.c3_Pictures_State);
		this.c4_Key.SetActive(this.c4_Key_State);
	}
	
	public void Control(uint id, object arg = null){
		switch(id){
		case 0:
			// arg must be a boxed int here; null or any other type throws when unboxed, and values
			// outside 1 to 3 do nothing.
			switch((int)arg){
			case 1:
				if(this.d1.state){
					this.d1.state = false;
					this.d1.S2.PlayOneShot(this.d1.S2.audio.clip);
				}
				else{
					this.d1.state = true;
					this.d1.S1.PlayOneShot(this.d1.S1.audio.clip);
				}
				break;
			case 2:
				if(this.d2.state){
					this.d2.state = false;
					this.d2.S2.PlayOneShot(this.d2.S2.audio.clip);
				}
				else{
					this.d2.state = true;
					this.d2.S1.PlayOneShot(this.d1.S1.audio.clip);
				}
				break;
			case 3:
				if(this.ld3.state){
					this.ld3.state = false;
					this.d2.S2.PlayOneShot(this.d2.S2.audio.clip);
				}
				else{
					this.ld3.state = true;
					this.ld3.S1.PlayOneShot(this.d1.S1.audio.clip);
				}
				break;
			}
			break;
		case 1:
			this.c1_Light_State = true;
			break;
		case 2:
			this.c2_Chest_State = true;
			break;
		case 3:
			this.c2_Chest_State = false;
			this.c3_Pictures_State = true;
			break;
		case 4:
			this.c4_Key_State = true;
			break;
		}
	}
	
	public void Kill(){
		this.killed = true;
	}
}
