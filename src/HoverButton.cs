using UnityEngine;

/// <summary>
/// Provides the ability for a button to highlight (e.g. via colour or texture change) when the mouse hovers over the button and optionally perform extra actions.
/// </summary>
[RequireComponent(typeof(GUITexture))]
[AddComponentMenu("Northwind Games/Common/HoverButton")]
public class HoverButton : MonoBehaviour {

	/// <summary>
	/// The texture to display
	/// </summary>
	public Texture HoverTexture;

	/// <summary>
	/// The original texture.
	/// </summary>
	private Texture OriginalTexture;
	
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	public void Start () {
		
		// The texture present at start counts as the normal look and returns whenever the button
		// is not hovered.
		OriginalTexture = guiTexture.texture;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	public void Update () {

		// Determine proper texture.
		Texture textureToUse = OriginalTexture;
		
		// Only highlight when the user is not busy and the mouse is over the button.
		if(!PosGuiLayers.IsBusy &&
			HoverTexture != null &&
			PosGuiLayers.IsMouseHover(gameObject)) {

			// No hover texture shows while the game is busy or when HoverTexture is unset.
			textureToUse = HoverTexture;

		}

		// Display the requested texture.
		guiTexture.texture = textureToUse;
	}
}
