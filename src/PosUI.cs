using UnityEngine;

/// <summary>
/// Level loading and GUI rect helpers shared by the screens; every level change goes through
/// LoadLevel.
/// </summary>
public static class PosUI
{
	/// <summary>
	/// destroyMusic drops the music that plays across levels (the "MusicGroup" object) before
	/// the level changes.
	/// </summary>
	public static void LoadLevel(string level, bool destroyMusic)
	{
		if (destroyMusic)
		{
			GameObject music = GameObject.Find("MusicGroup");
			if (music != null)
			{
				Object.Destroy(music);
			}
		}
		Application.LoadLevel(level);
	}

	/// <summary>
	/// The rect spanned by the matrix images of the rect's corners.
	/// </summary>
	public static Rect MultiplyRect(Matrix4x4 m, Rect r)
	{
		Vector3 min = m.MultiplyPoint(new Vector3(r.xMin, r.yMin, 0f));
		Vector3 max = m.MultiplyPoint(new Vector3(r.xMax, r.yMax, 0f));
		return Rect.MinMaxRect(min.x, min.y, max.x, max.y);
	}
}
