/*
 * An empty component; its Start and Update do nothing.
 */
using UnityEngine;

public class Pictures : MonoBehaviour{
	
	void Start(){

	}

	void Update(){

	}
}
