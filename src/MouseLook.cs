/*
 * Rotates the object from mouse input each frame: yaw and pitch together, yaw alone or pitch
 * alone, chosen by axes. Pitch is kept in rotationY and clamped, while yaw is read back from the
 * transform and has no limit.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Look")]
public class MouseLook : MonoBehaviour
{
	public enum RotationAxes
	{
		MouseXAndY,
		MouseX,
		MouseY
	}

	public RotationAxes axes = RotationAxes.MouseXAndY;
	public float sensitivityX = 15f;
	public float sensitivityY = 15f;
	public float minimumX = -360f;
	public float maximumX = 360f;
	public float minimumY = -60f;
	public float maximumY = 60f;
	private float rotationY;

	private void Update()
	{
		if (this.axes == RotationAxes.MouseXAndY)
		{
			float y = this.transform.localEulerAngles.y + Input.GetAxis("Mouse X") * this.sensitivityX;
			// With sensitivityY 15 and a mouse delta of 0.5 a frame, pitch rises 7.5 degrees a
			// frame and stops at 60 after eight frames. It is negated because a positive X Euler
			// angle tilts down.
			this.rotationY += Input.GetAxis("Mouse Y") * this.sensitivityY;
			this.rotationY = Mathf.Clamp(this.rotationY, this.minimumY, this.maximumY);
			this.transform.localEulerAngles = new Vector3(-this.rotationY, y, 0f);
		}
		else if (this.axes == RotationAxes.MouseX)
		{
			this.transform.Rotate(0f, Input.GetAxis("Mouse X") * this.sensitivityX, 0f);
		}
		else
		{
			this.rotationY += Input.GetAxis("Mouse Y") * this.sensitivityY;
			this.rotationY = Mathf.Clamp(this.rotationY, this.minimumY, this.maximumY);
			this.transform.localEulerAngles = new Vector3(-this.rotationY, this.transform.localEulerAngles.y, 0f);
		}
	}

	private void Start()
	{
		// Freezing rotation keeps physics from turning the body against the mouse.
		if (base.GetComponent<Rigidbody>())
		{
			base.GetComponent<Rigidbody>().freezeRotation = true;
		}
	}
}
