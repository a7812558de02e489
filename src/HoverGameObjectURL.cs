using UnityEngine;
using Phoenix.Gameplay;
using Phoenix.Ui;

/// <summary>
/// Provides the ability to click on a game object and follow a URL.
/// </summary>
[AddComponentMenu("Northwind Games/Common/HoverGameObjectURL")]
public class HoverGameObjectURL : PosClickableObject {
	
	/// <summary>
	/// URL to follow when clicked on.
	/// </summary>
	public string URL;
	
	/// <summary>
	/// Determines whether the object should be hidden (rather than simply be clear of responding to mouse events) whilst the user
	/// is in busy mode.
	/// </summary>
	public bool HideOnBusy;
	
	/// <summary>
	/// The hover cursor to use
	/// </summary>
	public string HoverCursor = "Pointer";
	
	/// <summary>
	/// Initializes the behaviour.
	/// </summary>
	private void Start() {

		// Setup appropriate cursor
		pointerName = HoverCursor;
		
		// Get the help text for this clickable object.	
		hoverText = PosScript.GetHoverText(HotspotKey);
		
	}
	
	/// <summary>
	/// Determines whether this instance is available.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is available; otherwise, <c>false</c>.
	/// </returns>
	protected override bool IsAvailable() {
		if (base.IsAvailable()) {
			Debug.Log ("Hello?");
		}
		
		// Is this ignoring mouse input on busy?
		if(HideOnBusy) {
			
			// Where the call result to based on whether the game is busy or not.
			return !PosGuiLayers.IsBusy;
		}
		
		// Are mouse events being swallowed?
		return base.IsAvailable();
	}
	
	/// <summary>
	///  Parses whether this instance ignores mouse input on busy check.
	/// </summary>
	/// <param name='isAvailable'>
	/// If set to <c>true</c> is available.
	/// </param>
	protected override void ParseIsAvailableCheck(bool isAvailable) {
		
		// Is this ignoring mouse input on busy?
		if(HideOnBusy) {
			
			// Update visible state based on whether the game is busy or not.
			GUITexture guiTexture = gameObject.GetComponent<GUITexture>();
			// A GUITexture takes precedence, and a Renderer is toggled only when there is none.
			// With neither, HideOnBusy changes nothing visible.
			if(guiTexture != null) {
				// Visibility follows the busy flag whenever this check runs, so the object
				// reappears once busy ends.
				guiTexture.enabled = !PosGuiLayers.IsBusy;
			}
			else {
				Renderer gameRenderer = gameObject.GetComponent<Renderer>();
				if(gameRenderer != null) {
					gameRenderer.enabled = !PosGuiLayers.IsBusy;
				}
			}
		}
	}
	
	/// <summary>
	///  Triggere when the object is clicked.
	/// </summary>
	protected override void ClickAction() {
		
		// Do nothing if there is no URL requested
		if(URL!=null && URL.Length>0) {
			// Redirecto to the requested URL.
			Application.OpenURL(URL);
		}
	}		
}
