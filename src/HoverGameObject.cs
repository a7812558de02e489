using UnityEngine;
using Phoenix.Gameplay;
using Phoenix.LogicManager;
using Phoenix.Ui;

/// <summary>
/// Provides the ability to click on a game object and trigger any associated action.
/// </summary>
[AddComponentMenu("Northwind Games/Common/HoverGameObject")]
public class HoverGameObject : PosClickableObject {
	
	/// <summary>
	/// The name of the Subroutine script to call when the user clicks on the object.
	/// </summary>
	public string SubroutineName;
	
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
				guiTexture.enabled = !PosGuiLayers.IsBusy;
			} else {
				Renderer gameRenderer = gameObject.GetComponent<Renderer>();
				if(gameRenderer != null) {
					gameRenderer.enabled = !PosGuiLayers.IsBusy;
				}
			}
		}

	}
	
	/// <summary>
	/// Triggere when the object is clicked.
	/// </summary>
	protected override void ClickAction() {
		
		// Do nothing if there is no script requested
		if(SubroutineName==null || SubroutineName.Length==0) {
			// An empty or null SubroutineName makes the click do nothing.
			return;
		}
		else {
			// Call the requested subroutine through the interface manager, if there is one.
			IInterfaceManager ui = LogicManager.InterfaceManager;
			// Without an interface manager the click does nothing.
			if(ui != null) {
				// ReturnAction's Trigger does nothing, so no further logic runs when the
				// subroutine returns.
				ui.CallSubroutine(SubroutineName, new ReturnAction());
			}
		}
	}
	
	/// <summary>
	///  Handles returning from the subscript back into the main logic.
	/// </summary>	
	internal class ReturnAction : IAction {
		
		/// <summary>
		/// Gets the name of the script that will be called
		/// </summary>
		public string Name {
			// Nothing in this class assigns Name, so Name and ScriptName stay null.
			get ; protected set ;
		}
		
		/// <summary>
		/// Gets the name of the script that will be called
		/// </summary>
		public string ScriptName {
			get {
				return Name ;
			}
		}
		
		/// <summary>
		/// Trigger action
		/// </summary>
		public void Trigger() {
			// Do nothing
		}
	}	
}
