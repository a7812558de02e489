/*
 * Per-track data read by PathFromTrackController: connected tracks for random continuation,
 * traffic light link and direction, a turning flag, and whether vehicles are destroyed at the end.
 */
using UnityEngine;

public class PathFromTrackProperties : MonoBehaviour
{
	public enum turningStateEnum
	{
		Left,
		Right
	}

	public GameObject[] connectedTracks;
	public bool hasTrafficLight;
	public GameObject trafficLightObj;
	public int trafficLightDirection;
	public bool isTurning;
	public PathFromTrackProperties.turningStateEnum turningDirection = PathFromTrackProperties.turningStateEnum.Right;
	public bool destroyOnCompletion;

	public void Start()
	{
	}

	public void Update()
	{
	}

	public void Stop()
	{
	}
}
