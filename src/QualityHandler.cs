/*
 * At start, turns off FXAA or SSAO on this object when the matching PlayerPrefs string is exactly
 * "false"; any other value leaves the effect as it is.
 */
using UnityEngine;

[RequireComponent(typeof(SSAOEffect))]
[RequireComponent(typeof(AntialiasingAsPostEffect))]
class QualityHandler : MonoBehaviour
{
	private void Start()
	{
		if (PlayerPrefs.GetString("fxaa") == "false")
		{
			base.GetComponent<AntialiasingAsPostEffect>().enabled = false;
		}
		if (PlayerPrefs.GetString("ssao") == "false")
		{
			base.GetComponent<SSAOEffect>().enabled = false;
		}
	}
}
