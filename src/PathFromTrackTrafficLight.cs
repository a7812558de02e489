using UnityEngine;

/// <summary>
/// The light of a street crossing. It serves one traffic direction at a time: lightDirection is
/// the direction served (0 to directionCount - 1) and lightState the phase of its light, 0 green,
/// 1 amber, 2 red (the pause before the next direction gets green). A car on a track whose
/// trafficLightDirection is served, while the light is not red, goes on to its next track; the
/// others wait at the end of their track. The scripts tell the light when the character crosses;
/// turning cars then stop for the character.
/// </summary>
public class PathFromTrackTrafficLight : MonoBehaviour
{
	public int lightDirection;
	public int lightState;
	public bool characterIsCrossing;
	public int directionCount = 2;
	public float greenTime = 10f;
	public float amberTime = 3f;
	public float redTime = 2f;
	private float currentTime;

	public void Start()
	{
		this.currentTime = 0f;
	}

	public void Update()
	{
		this.currentTime += Time.deltaTime;
		if (this.currentTime >= this.PhaseTime())
		{
			this.currentTime -= this.PhaseTime();
			this.lightState++;
			if (this.lightState > 2)
			{
				// After the red pause the next direction gets green.
				this.lightState = 0;
				this.lightDirection = (this.lightDirection + 1) % this.directionCount;
			}
		}
	}

	/// <summary>
	/// The character crosses alongside the traffic of a direction, so it may cross while that
	/// direction has green (not on amber).
	/// </summary>
	public bool canCharacterCross(int direction)
	{
		return this.lightDirection == direction && this.lightState == 0;
	}

	/// <summary>
	/// Answers true: the light has taken the flag (the scripts' launcher answers false when there
	/// is no light).
	/// </summary>
	public bool setCharacterIsCrossing(bool isCrossing)
	{
		this.characterIsCrossing = isCrossing;
		return true;
	}

	private float PhaseTime()
	{
		if (this.lightState == 0)
		{
			return this.greenTime;
		}
		if (this.lightState == 1)
		{
			return this.amberTime;
		}
		return this.redTime;
	}
}
