// Stands for LetterboxCamera, a community camera script: keeps the picture of the camera it is
// on at targetAspect (width / height) by narrowing the camera's viewport to a centred box, with
// bars above and below when the screen is narrower, or left and right when it is wider.
using UnityEngine;

public class LetterboxCamera : MonoBehaviour
{
	public float targetAspect = 16f / 9f;

	void Start()
	{
		UpdateRect();
	}

	void Update()
	{
		UpdateRect();
	}

	void UpdateRect()
	{
		float screenAspect = (float)Screen.width / (float)Screen.height;
		if (screenAspect < targetAspect)
		{
			float height = screenAspect / targetAspect;
			camera.rect = new Rect(0f, (1f - height) / 2f, 1f, height);
		}
		else
		{
			float width = targetAspect / screenAspect;
			camera.rect = new Rect((1f - width) / 2f, 0f, width, 1f);
		}
	}
}
