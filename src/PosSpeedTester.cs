/*
 * Measures how much game time passes per real second when Time.timeScale is raised: after a fixed
 * wait it sets the scale, sums scaled frame time in Update for timeToTest real seconds, restores
 * the scale to 1 and logs the ratio.
 */
using System.Collections;

using UnityEngine;

public class PosSpeedTester : MonoBehaviour
{
	private float totalTime;
	private float actualStartTime;
	
	public float speedToTest = 80;
	public float timeToTest = 5;
	
	public void Start()
	{
		StartCoroutine(SpeedTest());
	}
	
	public IEnumerator SpeedTest()
	{
		yield return new WaitForSeconds(5);
		yield return new WaitForEndOfFrame();
		
		Time.timeScale = speedToTest;
		
		yield return new WaitForEndOfFrame();
		
		// Reset here so frame time from the initial wait is not counted.
		totalTime = 0;
		
		actualStartTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - actualStartTime < timeToTest)
			yield return new WaitForEndOfFrame();
		
		Time.timeScale = 1;
		
		float actualTotalTime = Time.realtimeSinceStartup - actualStartTime;
		// realtimeSinceStartup ignores timeScale and serves as the reference clock, e.g. 400
		// in-game seconds over 5 real seconds reports 20.
		float perceivedSpeed = totalTime / actualTotalTime;
		Debug.LogError("The perceived speed was " + perceivedSpeed + ". " + totalTime + " seconds passed according to the in-game clock.");
	}
	
	public void Update()
	{
		totalTime += Time.deltaTime;
	}
}
