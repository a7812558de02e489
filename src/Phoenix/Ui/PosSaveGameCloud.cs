/*
 * Saves into a folder reported by the native PosCloudActivate call, cached on first use, and falls
 * back to the base persistent data path when that call yields an empty string.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using Phoenix.Ui;
using Phoenix.LogicManager;

namespace Phoenix.Ui
{
public class PosSaveGameCloud : PosSaveGameFile
{
	protected string path;

	[DllImport ("__Internal")] protected static extern bool PosCloudActivate(System.Text.StringBuilder builder, int maxCount);
	
	public PosSaveGameCloud() : base()
	{}
	
	protected override string GetSavePath() {
		if (path == null) {
			System.Text.StringBuilder sb = new System.Text.StringBuilder(512);
			PosCloudActivate(sb, 512);
			path = sb.ToString();
			if (path.Length == 0) 
				path = base.GetSavePath();
		}
		return path;
	}
}
}
