/*
 * Lazily creates one shared caption GUI layer whose default left margin is zero.
 */
using UnityEngine;

public class PosMoeCaption : PosUiCaption
{
	private static PosMoeCaption caption;

	public PosMoeCaption()
	{
	}

	public static PosMoeCaption Create()
	{
		// The first call builds the layer, and later calls return the stored one.
		if (caption == null)
		{
			caption = PosGuiLayers.CreateGUILayer<PosMoeCaption>("Moe Caption");
		}
		return caption;
	}

	public override float GetDefaultLeftMargin()
	{
		return 0f;
	}
}
