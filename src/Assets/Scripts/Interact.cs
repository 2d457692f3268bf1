/*
 * On a left mouse click, casts a ray from the main camera and maps the layer of the collider it
 * hits to a Manager.Control call. The Manager is taken from the same GameObject, which
 * RequireComponent guarantees is there.
 */
using UnityEngine;

[RequireComponent(typeof(Manager))]

class Interact : MonoBehaviour{

	Manager manager;
	/// <summary>
	/// Reused field that Raycast fills on each hit.
	/// </summary>
	RaycastHit hit;

	void Start(){
		this.manager = this.GetComponent<Manager>();
	}
	
	void Update(){
		// Draw somewhere so we know visually what the code is doing
		Debug.DrawRay(Camera.main.transform.position, Camera.main.transform.TransformDirection(Vector3.forward * 4), Color.red);

		bool open = Input.GetKeyDown(KeyCode.Mouse0);
		// The ray only counts hits within 2.5 units; a click that hits nothing does nothing.
		if(open && Physics.Raycast(Camera.main.transform.position, Camera.main.transform.TransformDirection(Vector3.forward * 4), out hit, 2.5f)){
			// Layers not listed here, and layer 8, produce no call.
			switch(hit.collider.gameObject.layer){
			case 8:
				break;
			case 9://Start
				this.manager.Control(1, null);
				break;
			case 10://Door1
				this.manager.Control(0, 1);
				break;
			case 11://Door2
				this.manager.Control(0, 2);
				break;
			case 12://Door3
				this.manager.Control(0, 3);
				break;
			case 13://Chest
				this.manager.Control(2, null);
				break;
			case 16://Pictures
				this.manager.Control(4, null);
				break;
			case 17://Paper
				this.manager.Control(6, null);
				break;
			case 18://Case
				this.manager.Control(8, null);
				break;
			}
		}
	}
}
