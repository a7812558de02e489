/*
 * On each physics step, sets the "_Outline" float on every child renderer material that has it, so
 * outlines get thinner the farther objects are from the viewport plane. The width is scaled by a
 * multiplier read from the main camera's properties component whenever the main camera changes.
 */
using UnityEngine;

[ AddComponentMenu( "Bluecrest Games/Common/Pos Moe Toon Outliner" ) ]
public class PosMoeToonOutliner : MonoBehaviour
{
	private static string outlineProperty = "_Outline";

    float distanceMax = 25.0f;
    float shaderMin = 0.0001f;
    float shaderMax = 0.002f;

	/// <summary>
	/// distanceMin is never assigned here, so it stays 0 and distanceRange is 25.
	/// </summary>
	float distanceMin;
	float distanceRange;
	float shaderRange;

	float multiplier = 1.0f;

	Camera currentCamera;

	Renderer[] renderers;

	void Start()
	{
		distanceRange = distanceMax - distanceMin;
		shaderRange = shaderMax - shaderMin;
	}

	void FixedUpdate()
	{
		if (Camera.main == null)
			return;

		if (currentCamera != Camera.main)
		{
			currentCamera = Camera.main;
			var cameraProps = currentCamera.GetComponent<PosMoeCameraProperties>();
			if (cameraProps != null)
				multiplier = cameraProps.OutlineMultiplier;
			else
				multiplier = 1.0f;
		}

		Plane plane = PosGuiLayers.GetViewportPlane(); // Plane of the front of the frustum
		renderers = gameObject.GetComponentsInChildren<Renderer>();
		foreach (var renderer in renderers)
		{
			//  Get distance of renderer from plane
			float distance = plane.GetDistanceToPoint(renderer.transform.position);
			float distanceComponent = Mathf.Clamp(distance, distanceMin, distanceMax);
			// The falloff is inverted and to the fourth power: at 12.5 units distanceComponent is
			// 0.5, giving 0.0625 and a width of 0.00021875 before the multiplier. At 0 units the
			// width is 0.002, and at 25 or more it is 0.0001. The final clamp keeps multiplied
			// values in that range.
			distanceComponent = 1.0f - (distanceComponent - distanceMin) / distanceRange;

			float shaderComponent = Mathf.Pow(distanceComponent, 4.0f);
			shaderComponent = (shaderComponent * shaderRange) + shaderMin;
			shaderComponent *= multiplier;
			shaderComponent = Mathf.Clamp(shaderComponent, shaderMin, shaderMax); // clamp at end
			
			foreach (var material in renderer.materials)
			{
				if (material.HasProperty(outlineProperty))
					material.SetFloat(outlineProperty, shaderComponent);
			}
		}
	}
}
