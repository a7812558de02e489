using UnityEngine;

/// <summary>
/// Per-camera settings; holds data only. While its camera is the main camera,
/// PosMoeToonOutliner scales the outline widths it computes by OutlineMultiplier (for example 2
/// draws them twice as wide, still within the shader's limits).
/// </summary>
public class PosMoeCameraProperties : MonoBehaviour
{
	public float OutlineMultiplier = 1.0f;
}
