/*
 * Sets this light's shadows from the "shadows" PlayerPrefs string: exactly "false" gives none and
 * anything else gives soft. It is applied again on Awake, Start and every enable.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
class ShadowsHandler : MonoBehaviour
{
	private void Start()
	{
		this.OnEnable();
	}

	private void Awake()
	{
		this.OnEnable();
	}

	private void OnEnable()
	{
		if (PlayerPrefs.GetString("shadows") == "false")
		{
			base.GetComponent<Light>().shadows = LightShadows.None;
		}
		else
		{
			base.GetComponent<Light>().shadows = LightShadows.Soft;
		}
	}
}
