/*
 * Resizes a text bubble every frame to fit a TextMesh's text. Update takes the longest line's
 * character count and the line count and scales them by characterWidth and characterHeight. It
 * then moves corners 1 and 2 and connector 1 along local x, and corners 2 and 3 and connector 2
 * along local z.
 */
using UnityEngine;

public class TextBubbleSetter : MonoBehaviour {
	
	public string TranslationPrefix;
	
	string key;

	public GameObject bubbleCorner0;
	public GameObject bubbleCorner1;
	public GameObject bubbleCorner2;
	public GameObject bubbleCorner3;
	
	public GameObject bubbleConnector0;
	public GameObject bubbleConnector1;
	public GameObject bubbleConnector2;
	public GameObject bubbleConnector3;
	
	public GameObject textObject;
	
	public Color color = Color.white;
	string LastLanguage = string.Empty;
	
	public float characterWidth = 0.1075f;
	public float characterHeight = 0.13f;
	public float bubbleWidth = 0.5f;
	public float bubbleHeight = 0.5f;

	public void Start () {
	}

	public void Update () 
	{
		char[] delim = new char[] { '\n'};
		float width = 0;
		// Starts at 1, so the bubble is always one line taller than the text.
		float height = 1;
	
		string[] lines = textObject.GetComponent<TextMesh>().text.Split(delim);

		foreach(string line in lines)
		{
			if(line.Length > width)
			{
				width = line.Length;
			}
			
			height ++;
		}
		
		// bubbleWidth and bubbleHeight are overwritten every frame, so values set in the Inspector
		// don't last. Example: "Hello\nWorld!" gives width 6 and height 3, so bubbleWidth = 6 ×
		// 0.1075 × -1 = -0.645 and bubbleHeight = 3 × 0.13 = 0.39.
		bubbleWidth = width * characterWidth * - 1;
		bubbleHeight = height * characterHeight;
		
	
		// Each group moves only when all three of its objects are assigned. Corner 2 belongs to
		// both groups, so it gets the new x and z.
		if(bubbleCorner1 && bubbleCorner2 && bubbleConnector1)
		{
			bubbleCorner1.transform.localPosition = new Vector3(bubbleWidth, bubbleCorner1.transform.localPosition.y, bubbleCorner1.transform.localPosition.z);
			bubbleCorner2.transform.localPosition = new Vector3(bubbleWidth, bubbleCorner2.transform.localPosition.y, bubbleCorner2.transform.localPosition.z);
			bubbleConnector1.transform.localPosition = new Vector3(bubbleWidth, bubbleConnector1.transform.localPosition.y, bubbleConnector1.transform.localPosition.z);

		}
		
		if(bubbleCorner2 && bubbleCorner3 && bubbleConnector2)
		{
			bubbleCorner2.transform.localPosition = new Vector3(bubbleCorner2.transform.localPosition.x, bubbleCorner2.transform.localPosition.y, bubbleHeight);
			bubbleCorner3.transform.localPosition = new Vector3(bubbleCorner3.transform.localPosition.x, bubbleCorner3.transform.localPosition.y, bubbleHeight);
			bubbleConnector2.transform.localPosition = new Vector3(bubbleConnector2.transform.localPosition.x, bubbleConnector2.transform.localPosition.y, bubbleHeight);
		}
	}
	
	void CheckLanguage()
	{
	}
}
