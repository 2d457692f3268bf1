// Stand-ins for two of Unity's Standard Assets image effects, renderer code that is not rebuilt here:
// empty scripts that QualityHandler switches off.
using UnityEngine;

/// <summary>
/// Empty, so nothing is rendered.
/// </summary>
public class SSAOEffect : MonoBehaviour
{
}

public class AntialiasingAsPostEffect : MonoBehaviour
{
}
