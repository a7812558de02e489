using UnityEngine;

/// <summary>
/// Settings shared by all the street traffic of a scene, found by its object name
/// "PathFromTrackVehicleCurveMaster": the most vehicles the car generators keep in the scene, and
/// the curves (0 to 1 over 0 to 1) that shape how a car changes speed and eases its steering in.
/// </summary>
public class PathFromTrackVehicleCurveMaster : MonoBehaviour
{
	public int maxVehicles = 10;
	public AnimationCurve accelerationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
	public AnimationCurve wheelStartTurningCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
}
