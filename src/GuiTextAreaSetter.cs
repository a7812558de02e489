/*
 * Draws translated text in the screen area of this object's GUITexture as a word-wrapped,
 * scrollable label, optionally revealed gradually. Update advances a 0 to 1 reveal fraction over
 * animateTextSeconds, and OnGUI cuts the text to that share. The fraction is reset whenever the
 * GUITexture is disabled. Custom scrollbar textures are swapped into the shared skin only around
 * BeginScrollView.
 */
using UnityEngine;

[RequireComponent(typeof(GUITexture))]
public class GUITextAreaSetter : MonoBehaviour {
    public string TranslationPrefix;
    
	public Font font;

    public Color color = Color.white;
    public float fontSize = 16.0f;
	
	/** Scrollbar - start */
	
	public Texture2D VerticalScrollbar;
	
	public Texture2D VerticalScrollbarThumb;
	
	/** Scrollbar - end */
    
	/**
	 * Animate text
	 */
	public bool animateText;
	
	public float animateTextSeconds;
	
	private string key;
	
	private Vector2 scrollbarPosition;
	
	private GUIStyle oldVerticalScrollbarStyle;
	
	private GUIStyle oldVerticalScrollbarThumbStyle;
	
	/// <summary>
	/// Refreshed in OnGUI from PosUiFitter; it scales the font size, the scrollbar widths and the
	/// text margin.
	/// </summary>
	private float yScaleFactor;
	
	private bool animationStarted = false;
	
	private float animationTimeStep = 0.0f;
	
   public void Start() {
		
        key = TranslationPrefix + this.name;
		scrollbarPosition = new Vector2(0, 0);
   }
    private void SetScrollbarStyle (){
		
		// Copies are kept so UnsetScrollbarStyle can restore the original skin after
		// BeginScrollView. The custom textures apply only when both are assigned.
		oldVerticalScrollbarStyle = new GUIStyle(GUI.skin.verticalScrollbar);
		
		oldVerticalScrollbarThumbStyle = new GUIStyle(GUI.skin.verticalScrollbarThumb);
		
		if (VerticalScrollbar != null && VerticalScrollbarThumb != null)
		{
			GUI.skin.verticalScrollbar.normal.background = VerticalScrollbar;
			GUI.skin.verticalScrollbar.fixedWidth = VerticalScrollbar.width * yScaleFactor;
			
			GUI.skin.verticalScrollbarThumb.normal.background = VerticalScrollbarThumb;
			GUI.skin.verticalScrollbarThumb.fixedWidth = VerticalScrollbarThumb.width * yScaleFactor;
		}
		
	}
    
	private void UnsetScrollbarStyle ()
	{
		GUI.skin.verticalScrollbar = oldVerticalScrollbarStyle;
		
		GUI.skin.verticalScrollbarThumb = oldVerticalScrollbarThumbStyle;
	}
	
	public void OnGUI()
    {
	
		GUI.depth = 200;
		
		// dont draw anything if guitexture is not enabled
		if (!this.guiTexture.enabled)
		{
			// Resetting here makes the reveal start over each time the GUITexture is shown again.
			animationTimeStep = 0.0f;
		
			animationStarted = false;
		
			return;
		}
			
		if(animateText && !animationStarted)
		{
			animationTimeStep = 0.0f;
		
			animationStarted = true;
		}
		
		string translatedText = PosTranslator.GetValue(key, key);
	
		if(animateText && animationStarted)
		{
			// Example: 40 characters at a step of 0.25 show the first 10.
			int tmp = (int)Mathf.Clamp((translatedText.Length * animationTimeStep), 0, (translatedText.Length * 1.0f));
			
			translatedText = translatedText.Substring(0,tmp);
		}
		
		GUIContent content = new GUIContent(translatedText);
		
		yScaleFactor = PosUiFitter.GetYScaleFactor();
		
		Rect screenRect = guiTexture.GetScreenRect();

		float newX = (screenRect.x * Camera.main.rect.width) + (Camera.main.rect.x * Screen.width);
		
		float newY = (screenRect.y * Camera.main.rect.height) + (Camera.main.rect.y * Screen.height);
		
		float newWidth = screenRect.width * Camera.main.rect.width;
		
		float newHeight = screenRect.height * Camera.main.rect.height;
		
		// GUI space has its origin at the top, so with Screen.height 600, y 100 and height 50, the
		// top of the box is 450.
		Rect displayBox = new Rect(newX,Screen.height - newY - newHeight, newWidth, newHeight);
		
		GUIStyle style = new GUIStyle();
		
        style.font = font;
		
        style.normal.textColor = color;
        style.fontSize = Mathf.CeilToInt(fontSize * yScaleFactor);
        
		style.wordWrap = true;
		
		// Leaves room for the skin's thumb width, read before the custom style is applied, plus a
		// 15-pixel margin scaled by yScaleFactor.
		float wantedInnerMTWidth = displayBox.width - GUI.skin.verticalScrollbarThumb.fixedWidth - (15 * yScaleFactor);
		
		float zeroSizeH = style.CalcHeight(new GUIContent("O"), wantedInnerMTWidth);
		
		// One line's height is the minimum, so empty text still gets a box.
		float wantedInnerMTHeight = Mathf.Max(zeroSizeH, style.CalcHeight(content, wantedInnerMTWidth));
		
		Rect innerMTSize = new Rect(0,0,wantedInnerMTWidth,wantedInnerMTHeight);
		
		bool pointerUp = PosGuiLayers.IsLeftMouseDown(true);
		
		bool pointerDown = PosGuiLayers.IsLeftMouseUp(true);
		
		bool pointerHeldDown = PosGuiLayers.IsLeftMouseHeldDown(true);
		
		SetScrollbarStyle();
		
		scrollbarPosition = PosGuiLayers.ScrollFromInput(displayBox, scrollbarPosition, innerMTSize.height);
			
		Vector2 tempPosition = GUI.BeginScrollView(displayBox,scrollbarPosition,innerMTSize);
		
		UnsetScrollbarStyle();
					
		// The scroll view's returned position replaces the input-driven one only while a pointer
		// flag is set. Press and release events are consumed so other GUI code does not handle
		// them.
		if(!scrollbarPosition.Equals(tempPosition))
		{
			if(pointerDown || pointerUp || pointerHeldDown)
			{
				scrollbarPosition = tempPosition;
				
				if(pointerUp || pointerDown)
				{
					Event.current.Use();
				}
			}
		}
		
		GUI.Label(innerMTSize, content, style);
		
		GUI.EndScrollView();
		
    }
	
	public void Update()
	{
		if(animateText)
		{
			if(animationTimeStep < 1.0f)
			{
				// Adds the share of animateTextSeconds that passed this frame, clamped to 1.
				animationTimeStep = Mathf.Clamp01(animationTimeStep + (Time.deltaTime *(1.0f/animateTextSeconds)));
			}	
		}
		
	}
}
