/*
 * A graph node variant whose handlers return an integer through Output. One handler rolls a random
 * balance outcome from climb and slip counts, and the other asks the wheel puzzle for a list size.
 * An unknown name logs an error and yields 0.
 */
using UnityEngine;
using System;

[NodePath("Meta")]
[FriendlyName("Moebius Method Launcher Output Int")]
public class PosScriptMeta_MoebiusMethodLauncherOutputInt : PosScriptLogic
{
	//-------------------------
	//	Variables
	//-------------------------
	
	public GameObject obj1;
	public GameObject obj2;
	public GameObject obj3;
	public GameObject obj4;
	public GameObject obj5;
	public GameObject obj6;
	public GameObject obj7;

	//-------------------------
	//	Output
	//-------------------------

	public bool Out { get { return true; } }
	
	public void In ([FriendlyName("Method Name")] string methodName, [FriendlyName("Argument 1")] string arg1, [FriendlyName("Argument 2")] string arg2, [FriendlyName("Argument 3")] string arg3, [FriendlyName("Argument 4")] string arg4, [FriendlyName("Output")]out int Output)
	{
		Output = LaunchMethod(methodName, arg1, arg2, arg3, arg4);
	}
	
	//-------------------------
	//	Methods
	//-------------------------
	
	
	int LaunchMethod(string methodName, string arg1, string arg2, string arg3, string arg4)
	{
		switch(methodName)
		{
			case "ManhattanBalconyLoseBalanceRandom":
				return ManhattanBalconyLoseBalanceRandom(arg1, arg2);
			case "QatarWheelPuzzleGetImagesAvailableListSize":
				return QatarWheelPuzzleGetImagesAvailableListSize();
			default:
				Debug.LogError("Can't find method with name: " + methodName);
				return 0;
		}
	}
	
	int ManhattanBalconyLoseBalanceRandom(string inClimbCount, string inClimbSlipCount)
	{
		int returnValue;
		int maxRandom = 1000;
		int maxLeft;
		int maxRight;
		int climbCount = int.Parse(inClimbCount);
		int climbSlipCount = int.Parse(inClimbSlipCount);
		// The int overload of Random.Range excludes its maximum, so the roll is 1 to 999.
		int playerClimbRandomNum = UnityEngine.Random.Range(1,maxRandom);
		
		// The branches are tried in order, and the first matching climb and slip band sets the
		// thresholds. Rolls up to maxLeft return 1, rolls up to maxRight return 2, and higher
		// rolls return 0. Example: climbCount 3 with 0 slips gives 400 and 850, so a roll of 620
		// returns 2 and a roll of 900 returns 0.
		if(climbCount <= 2)
		{
			maxLeft = 300;
			maxRight = 600;
		}
		else if(climbCount <= 3 && climbSlipCount <= 0)
		{
			maxLeft = 400;
			maxRight = 850;
		}
		else if(climbCount <= 3)
		{
			maxLeft = 300;
			maxRight = 600;
		}
		else if(climbCount <= 4 && climbSlipCount <= 1)
		{
			// With maxRight at 1000, every roll in this band returns 1 or 2.
			maxLeft = 500;
			maxRight = 1000;
		}
		else if(climbCount <= 5 && climbSlipCount <= 1)
		{
			maxLeft = 500;
			maxRight = 800;
		}
		else
		{
			// Reached by any count above 5, or by a count of 4 or 5 with more than one slip.
			maxLeft = 300;
			maxRight = 700;
		}
		
		if(playerClimbRandomNum <= maxLeft)
		{
			returnValue = 1;	//Player will loose balance to the left
		}
		else if(playerClimbRandomNum <= maxRight)
		{
			returnValue = 2;	//Player will loose balance to the right
		}
		else
		{
			returnValue = 0;	//Player will not loose balance
		}
		
		Debug.LogError("ClimbCounter is " + climbCount + "-  MaxLeft is " + maxLeft + "- MaxRight is " + maxRight + "- Random Num is " + playerClimbRandomNum + "- SlipCount is " + climbSlipCount + "- Balance Direction is "+ returnValue);
		return returnValue;
	}
	
	int QatarWheelPuzzleGetImagesAvailableListSize()
	{
		obj1 = GameObject.Find("WheelPuzzle_ResultTracker");
		return obj1.GetComponent<PosMoeWheelPuzzle>().puzzleGetImagesAvailableListSize();
	}
}
