/*
 * Moves the player each frame by the Horizontal and Vertical axes, turned to its facing, at speed
 * units a second.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class Movement : MonoBehaviour
{
	public float speed = 3f;

	private void Update()
	{
		Vector3 direction = new Vector3(Input.GetAxis("Horizontal"), 0f, Input.GetAxis("Vertical"));
		base.GetComponent<CharacterController>().Move(this.transform.TransformDirection(direction) * this.speed * Time.deltaTime);
	}
}
