using UnityEngine;

[RequireComponent(typeof(SSAOEffect))]
[RequireComponent(typeof(AntialiasingAsPostEffect))]
class QualityHandler : MonoBehaviour
{
	private void Start()
	{
		if (PlayerPrefs.GetString("fxaa") == "false")
		{
			((AntialiasingAsPostEffect)base.GetComponent(typeof(AntialiasingAsPostEffect))).enabled = false;
		}
		if (PlayerPrefs.GetString("ssao") == "false")
		{
			((SSAOEffect)base.GetComponent(typeof(SSAOEffect))).enabled = false;
		}
	}
}
