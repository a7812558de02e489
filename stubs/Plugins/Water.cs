// Stands for the two water components of the engine's Standard Assets that WaterTile reaches:
// WaterBase (the water's settings) and PlanarReflection (the mirror picture of the scene on the
// water). Each water tile hands them the camera that renders it. Nothing is drawn here: the
// reflection keeps, for each camera, a reflection camera mirrored in the water plane and
// renders it; the water base asks the camera for the depth texture its edge blending needs.
using System.Collections.Generic;
using UnityEngine;

public class WaterBase : MonoBehaviour
{
	public bool edgeBlend = true;

	public void WaterTileBeingRendered(Transform tr, Camera currentCam)
	{
		if (currentCam && edgeBlend)
		{
			currentCam.depthTextureMode |= DepthTextureMode.Depth;
		}
	}
}

public class PlanarReflection : MonoBehaviour
{
	private Dictionary<Camera, Camera> reflectionCameras = new Dictionary<Camera, Camera>();

	/// <summary>
	/// Places the reflection camera of currentCam at currentCam's mirror image in the water plane
	/// (through this object, facing its up axis), with currentCam's view, and renders it.
	/// </summary>
	public void WaterTileBeingRendered(Transform tr, Camera currentCam)
	{
		if (!currentCam)
		{
			return;
		}
		Camera reflectionCamera;
		if (!reflectionCameras.TryGetValue(currentCam, out reflectionCamera) || !reflectionCamera)
		{
			GameObject go = new GameObject("Reflection of " + currentCam.name);
			go.transform.parent = transform;
			reflectionCamera = go.AddComponent<Camera>();
			// Rendered by hand below, never on its own.
			reflectionCamera.enabled = false;
			reflectionCameras[currentCam] = reflectionCamera;
		}

		Vector3 normal = transform.up;
		Vector3 camPosition = currentCam.transform.position;
		float height = Vector3.Dot(camPosition - transform.position, normal);
		reflectionCamera.transform.position = camPosition - 2f * height * normal;
		reflectionCamera.transform.rotation = Quaternion.LookRotation(
			Vector3.Reflect(currentCam.transform.forward, normal),
			Vector3.Reflect(currentCam.transform.up, normal));
		reflectionCamera.fieldOfView = currentCam.fieldOfView;
		reflectionCamera.nearClipPlane = currentCam.nearClipPlane;
		reflectionCamera.farClipPlane = currentCam.farClipPlane;
		reflectionCamera.orthographic = currentCam.orthographic;
		reflectionCamera.orthographicSize = currentCam.orthographicSize;
		reflectionCamera.rect = currentCam.rect;
		reflectionCamera.Render();
	}
}
