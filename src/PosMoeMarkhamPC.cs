/*
 * Draws an in-game computer screen with Unity's immediate-mode GUI: a background, an exit icon, an
 * "Archives" folder icon and a mail icon, with either a numeric keypad or a mail window centered
 * on top. A single static instance is built by Create and opened with Show, which starts on the
 * keypad. It closes through Close or the exit icon. Each OnGUI pass reads the mouse once, lays out
 * every element scaled by the fitter's X factor and routes clicks through InterpretButton. Each
 * panel change calls a named subroutine, and input stays blocked until its ReturnAction fires.
 * Textures load on first draw and are released on low memory only while closed.
 */
using System;
using UnityEngine;

using Phoenix.Ui;
using Phoenix.Gameplay;



public class PosMoeMarkhamPC : MonoBehaviour 
{
	/// <summary>
	/// Shared instance returned by Create, so repeated calls reuse one GUI layer and its audio
	/// source.
	/// </summary>
	static PosMoeMarkhamPC posMoeMarkhamPC;
	ICursorManager cursorManager;
	
	UniversalFont interfaceFont;
	
	Texture2D backgroundTexture;
	Texture2D exitIconTexture;
	Texture2D folderIconTexture;
	Texture2D keypadWindowTexture;
	Texture2D mailIconTexture;
	Texture2D mailWindowTexture;
	Texture2D keypadButtonOffTexture;
	Texture2D keypadButtonOnTexture;
	
	bool isOpen;
	
	/// <summary>
	/// Set once a click has been acted on, or while a subroutine runs, so that at most one button
	/// responds per OnGUI pass.
	/// </summary>
	private bool usedEvent;

	Vector2 mousePos;
	bool isMouseDown;
	bool isMouseHeldDown;
	bool isMouseUp;
 
	float scaleFactor;
	/// <summary>
	/// True from CallSubroutine until ReturnAction.Trigger clears it; while set, OnGUI marks the
	/// event used and no button reacts.
	/// </summary>
	bool waitingOnSubroutine;
	
	bool isKeypadOpen;
	bool isInboxOpen;
	bool isOutboxOpen;
	
	AudioSource sfxAudioSource;
	
	/// <summary>
	/// Holds at most the last four digits typed on the keypad; AddDigit drops the oldest digit once
	/// a fifth arrives.
	/// </summary>
	string keyCode = string.Empty;
	
	AudioClip keypadToneSFX;
	
	
	public static PosMoeMarkhamPC Create()
	{
		if(posMoeMarkhamPC == null)
		{
			posMoeMarkhamPC = PosGuiLayers.CreateGUILayer<PosMoeMarkhamPC>("Moe Markham PC");
			
			// The audio source is added only when the layer is first built. With panLevel 0 the
			// keypad tone plays as 2D sound regardless of position.
			posMoeMarkhamPC.sfxAudioSource = posMoeMarkhamPC.gameObject.AddComponent<AudioSource>();
			posMoeMarkhamPC.sfxAudioSource.minDistance = 400;
			posMoeMarkhamPC.sfxAudioSource.panLevel = 0;
		}
			
		return posMoeMarkhamPC;
	}
	
	
	/// <summary>
	/// Only clears the open flag; the next OnGUI pass then reports the hover as exited and draws
	/// nothing.
	/// </summary>
	public static void Close()
	{
		if(posMoeMarkhamPC != null)
		{
			posMoeMarkhamPC.Dismiss();
		}
	}
	
	
	public void LoadResources()
	{
		this.backgroundTexture = LoadTexture("BG");
		this.exitIconTexture = LoadTexture("ExitIcon");
		this.folderIconTexture = LoadTexture("FolderIcon");
		this.keypadWindowTexture = LoadTexture("KeypadWindow");
		this.mailIconTexture = LoadTexture("MailIcon");
		this.mailWindowTexture = LoadTexture("MailWindow");
		this.keypadButtonOffTexture = LoadTexture("KeypadButtonOff");
		this.keypadButtonOnTexture = LoadTexture("KeypadButtonOn");
		
		this.interfaceFont = new UniversalFont("Fonts/Aldrich-Regular");
		
		this.keypadToneSFX = Resources.Load("Audio/SFX/Common/keypad_tone") as AudioClip;
	}
	
	
	/// <summary>
	/// All panel art is looked up under one Resources folder; a missing asset yields null, which
	/// the draw calls would then use.
	/// </summary>
	Texture2D LoadTexture(string textureName)
	{
		return (Resources.Load("Interfaces/MarkhamPC/" + textureName, typeof(Texture2D)) as Texture2D);
	}
	
	
	/// <summary>
	/// Ignored while already open, so a second Show does not restart the keypad or call its
	/// subroutine again.
	/// </summary>
	public void Show()
	{
		if(!isOpen)
		{	
			Reset();
			
			isKeypadOpen = true;
			CallSubroutine("MarkhamPC_Keypad");
			
			isOpen = true;
		}
	}


	/// <summary>
	/// Clears the typed code and closes all three panels; callers set the flag for the next panel
	/// afterwards.
	/// </summary>
	void Reset()
	{
		keyCode = string.Empty;
		
		isKeypadOpen = false;
		isInboxOpen = false;
		isOutboxOpen = false;
	}
	
	
	public void Dismiss()
	{
		isOpen = false;
	}
	
	
	public void Start()
	{
		Phoenix.Utilities.MemoryManager.OnMemoryLow += OnMemoryLow;
	}
	
	public void Destroy() 
	{
		Phoenix.Utilities.MemoryManager.OnMemoryLow -= OnMemoryLow;
		UnloadResources();
	}
	
	public void OnMemoryLow() 
	{
		UnloadResources();
	}
	
	public void UnloadResources()
	{
		// The background texture stands in for the whole set: null means the set is already
		// unloaded, and OnGUI reloads all of it on the next draw.
		if(backgroundTexture == null)
		{
			return;
		}
			
		// Textures in use are kept while the screen is open, so a low-memory signal then frees
		// nothing.
		if(isOpen == true)
		{
			return;
		}
		
		Resources.UnloadAsset(this.backgroundTexture);
		Resources.UnloadAsset(this.exitIconTexture);
		Resources.UnloadAsset(this.folderIconTexture);
		Resources.UnloadAsset(this.keypadWindowTexture);
		Resources.UnloadAsset(this.mailIconTexture);
		Resources.UnloadAsset(this.mailWindowTexture);
		Resources.UnloadAsset(this.keypadButtonOffTexture);
		Resources.UnloadAsset(this.keypadButtonOnTexture);

		backgroundTexture = null;
		exitIconTexture = null;
		folderIconTexture = null;
	    keypadWindowTexture = null;
		mailIconTexture = null;
		mailWindowTexture = null;
		keypadButtonOffTexture = null;
		keypadButtonOnTexture = null;
	}
	
	
	/// <summary>
	/// Volume is read from the preferences on every play, so a change to the SFX setting applies to
	/// the next tone.
	/// </summary>
	void PlayAudioClip(AudioClip audioClip)
	{
		sfxAudioSource.volume = PosPrefsManager.GetFullSFXVolume();
		sfxAudioSource.clip = audioClip;
		sfxAudioSource.Play();
	}
	
	
	public void OnGUI()
	{
		// Depth 0 is the front-most GUI layer. The cursor manager is fetched each pass rather than
		// kept from Create.
		GUI.depth = 0;
		cursorManager = Phoenix.LogicManager.LogicManager.InterfaceManager.CursorManager;
		
		if(isOpen == false)
		{
			cursorManager.NotifyHoverGUIExited(gameObject);
			return;
		}

		cursorManager.NotifyHoverGUIEntered(gameObject);
		
		// Reloads lazily after UnloadResources, so the screen can be freed while closed and still
		// draw when reopened.
		if(backgroundTexture == null)
		{
			LoadResources();
		}
		
		Event e = Event.current;
		
		// Reset each pass; InterpretButton and CallSubroutine set it again once something consumes
		// the click.
		usedEvent = false;
 
		mousePos = e.mousePosition;
		isMouseDown = PosGuiLayers.IsLeftMouseDown(true);
		isMouseHeldDown = PosGuiLayers.IsLeftMouseHeldDown(true);
		isMouseUp = PosGuiLayers.IsLeftMouseUp(true);
		
		// While a subroutine runs, every button check fails but the screen is still drawn.
		if(waitingOnSubroutine == true)
		{
			usedEvent = true;
		}
		
		// One factor scales both axes and the font sizes, e.g. a factor of 0.5 turns a 30-point
		// label into 15 and a 20-pixel padding into 10.
		scaleFactor = PosUiFitter.GetXScaleFactor();
		
		Rect rect = PosUiFitter.GetGUIRect();
		
		// Draw the main background texture
		DisplayCenteredTexture(this.backgroundTexture, rect.center.x, rect.center.y);
		
		float padding = 20 * scaleFactor;
		
		float messageFontSize = 26;
		float exitButtonFontSize = 30;
		
		// Draw the "Exit" button
		float exitButtonWidth = exitIconTexture.width * scaleFactor;
		float exitButtonHeight = exitIconTexture.height * scaleFactor;
		
		// Anchored to the bottom-left of the fitted rect, lifted by two paddings so its label
		// below the icon stays inside.
		Rect exitButtonRect = new Rect(rect.x + padding, rect.yMax - exitButtonHeight - (padding * 2.0f), 
			exitButtonWidth, exitButtonHeight);
		
		GUI.DrawTexture(exitButtonRect, this.exitIconTexture);
		DisplayLabel(exitButtonRect.center.x, exitButtonRect.yMax, "Exit", Color.white, exitButtonFontSize, TextAnchor.UpperCenter, true, false);
		
		// Checked before the other buttons, so a click on the exit icon claims the event first.
		// The exit subroutine is called, then the screen closes.
		if(InterpretButton(exitButtonRect))
		{
			CallSubroutine("MarkhamPC_Exit");
			Dismiss();
		}
		
		float keypadButtonFontSize = 30;
		
		// Draw the "Archives" button
		float keypadButtonWidth = folderIconTexture.width * scaleFactor;
		float keypadButtonHeight = folderIconTexture.height * scaleFactor;
		
		Rect keypadButtonRect = new Rect(rect.xMax - keypadButtonWidth - padding, rect.y + padding, 
			keypadButtonWidth, keypadButtonHeight);
		
		GUI.DrawTexture(keypadButtonRect, this.folderIconTexture);
		Rect keypadLabelRect = DisplayLabel(keypadButtonRect.center.x, keypadButtonRect.yMax, "Archives", Color.white, keypadButtonFontSize, TextAnchor.UpperCenter, true, false);
		
		// Draw the "Mail" button
		float mailButtonFontSize = 30;
		
		float mailButtonWidth = mailIconTexture.width * scaleFactor;
		float mailButtonHeight = mailIconTexture.height * scaleFactor;
		
		Rect mailButtonRect = new Rect(keypadButtonRect.x, keypadLabelRect.yMax + padding, 
			mailButtonWidth, mailButtonHeight);
		
		GUI.DrawTexture(mailButtonRect, this.mailIconTexture);
		DisplayLabel(mailButtonRect.center.x, mailButtonRect.yMax, "Mail", Color.white, mailButtonFontSize, TextAnchor.UpperCenter, true, false);
		
		// The mail icon only reacts when no panel is open; otherwise the window on top owns the
		// click.
		if(isKeypadOpen == false && isInboxOpen == false && isOutboxOpen == false)
		{
			if(InterpretButton(mailButtonRect))
			{	
				Reset();
				
				isInboxOpen = true;
				CallSubroutine("MarkhamPC_Inbox");
			}
		}
		
		if(isKeypadOpen == true)
		{
			// Draw the keypad window
			Rect keypadWindowRect = DisplayCenteredTexture(this.keypadWindowTexture, rect.center.x, rect.center.y);
			
			float keypadButtonSize = keypadButtonOffTexture.width * scaleFactor;
			
			// Entry i is the button for digit i, in pixels of the unscaled keypad art. Digit 0
			// sits below the three rows of 1 to 9.
			Vector2[] keypadButtonPositions = {
				new Vector2(43, 632), new Vector2(43, 047), new Vector2(239, 047), new Vector2(435, 047), 
				new Vector2(43, 242), new Vector2(239, 242), new Vector2(435, 242), new Vector2(43, 435), 
				new Vector2(239, 435), new Vector2(435, 435)
			};
			
			for(int i = 0; i < keypadButtonPositions.Length; ++i)
			{
				Rect buttonRect = new Rect(keypadWindowRect.x + keypadButtonPositions[i].x * scaleFactor, 
					keypadWindowRect.y + keypadButtonPositions[i].y * scaleFactor, keypadButtonSize, keypadButtonSize);
				
				// Highlight button if the mouse is over it while being held down
				if(buttonRect.Contains( mousePos ) && isMouseHeldDown)
				{
					GUI.DrawTexture(buttonRect, this.keypadButtonOnTexture);
				}
				else
				{
					GUI.DrawTexture(buttonRect, this.keypadButtonOffTexture);
				}
				
				// The digit text is run through DisplayLabel's translator lookup like every label,
				// falling back to the digit itself.
				DisplayLabel(buttonRect.center.x, buttonRect.center.y, i + string.Empty, Color.black, 60, TextAnchor.MiddleCenter, true, true, true);
				
				// A click plays the tone and appends the digit, so after a correct code AddDigit
				// may switch panels while this loop continues drawing the keypad for this pass.
				if(InterpretButton(buttonRect))
				{
					PlayAudioClip(keypadToneSFX);
					AddDigit(i);
				}
			}
		}
		
		if(isInboxOpen == true || isOutboxOpen == true)
		{
			// Draw the mail window
			Rect mailWindowRect = DisplayCenteredTexture(this.mailWindowTexture, rect.center.x, rect.center.y);
			
			// Offsets and sizes are in pixels of the unscaled mail-window art; this rect is the
			// close box in its top-right area.
			Rect mailWindowExitButtonRect = new Rect(mailWindowRect.x + 1121 * scaleFactor, mailWindowRect.y + 20 * scaleFactor, 
				53 * scaleFactor, 53 * scaleFactor);
			
			// Closing the mail window calls no subroutine; Reset alone returns to the bare
			// desktop, where the mail icon responds again.
			if(InterpretButton(mailWindowExitButtonRect))
			{
				Reset();
			}
			
			float mailButtonOptionWidth = 276 * scaleFactor;
			float mailButtonOptionHeight = 49 * scaleFactor;
			
			Rect inboxButtonRect = new Rect(mailWindowRect.x + 889 * scaleFactor, mailWindowRect.y + 105 * scaleFactor, 
				mailButtonOptionWidth, mailButtonOptionHeight);
			
			DisplayLabel(inboxButtonRect.x + 70 * scaleFactor, inboxButtonRect.center.y, "Inbox", Color.black, mailButtonFontSize, TextAnchor.MiddleLeft,
				false, true, isInboxOpen);
			
			// The active folder's own label is drawn bold and its button is disabled, so clicking
			// it again does not re-run its subroutine.
			if(isInboxOpen == false && InterpretButton(inboxButtonRect))
			{
				Reset();
				
				isInboxOpen = true;
				CallSubroutine("MarkhamPC_Inbox");
			}
			
			Rect outboxButtonRect = new Rect(inboxButtonRect.x, mailWindowRect.y + 175 * scaleFactor, 
				mailButtonOptionWidth, mailButtonOptionHeight);
				
			DisplayLabel(inboxButtonRect.x + 70 * scaleFactor, outboxButtonRect.center.y, "Sent", Color.black,
				mailButtonFontSize, TextAnchor.MiddleLeft, false, true, isOutboxOpen);
			
			if(isOutboxOpen == false && InterpretButton(outboxButtonRect))
			{
				Reset();
				
				isOutboxOpen = true;
				CallSubroutine("MarkhamPC_Outbox");
			}
			
			Rect trashButtonRect = new Rect(inboxButtonRect.x, mailWindowRect.y + 245 * scaleFactor, 
				mailButtonOptionWidth, mailButtonOptionHeight);
				
			DisplayLabel(inboxButtonRect.x + 70 * scaleFactor, trashButtonRect.center.y, "Trash", Color.black, mailButtonFontSize, TextAnchor.MiddleLeft, false, true);
			
			Rect contactsButtonRect = new Rect(inboxButtonRect.x, mailWindowRect.y + 315 * scaleFactor, 
				mailButtonOptionWidth, mailButtonOptionHeight);
				
			DisplayLabel(inboxButtonRect.x + 70 * scaleFactor, contactsButtonRect.center.y, "Contacts", Color.black, mailButtonFontSize, TextAnchor.MiddleLeft, false, true);
			
			// The prefix selects which set of translated strings fills the window, e.g. Inbox
			// gives keys like "Inbox_Name_1" that DisplayLabel looks up under its own prefix.
			string dynamicQuestion = string.Empty;
			string headerTitle = string.Empty;
			
			if(isInboxOpen == true)
			{
				dynamicQuestion = "Inbox_";
				headerTitle = "Inbox";
			}
			else if(isOutboxOpen == true)
			{
				dynamicQuestion = "Outbox_";
				headerTitle = "Sent";
			}
			
			DisplayLabel(mailWindowRect.x + 110 * scaleFactor, mailWindowRect.y + 98 * scaleFactor, headerTitle, Color.black, 
				mailButtonFontSize, TextAnchor.UpperLeft, false, false);
			
			float column1X = mailWindowRect.x + 42 * scaleFactor;
			float column2X = mailWindowRect.x + 278 * scaleFactor;
			float column3X = mailWindowRect.x + 450 * scaleFactor;
			float columnStartY = mailWindowRect.y + 168 * scaleFactor;
			float columnYSpacing = 32 * scaleFactor;
			float columnFontSize = 24;
			
			// Four list rows, each with name, time and subject columns spaced by a scaled 32
			// pixels; only the fourth row is bold.
			for(int i = 1; i <= 4; ++i)
			{
				DisplayLabel(column1X, columnStartY, dynamicQuestion + "Name_" + i, Color.black, 20f, TextAnchor.MiddleLeft, 
					false, true, i == 4);
				
				DisplayLabel(column2X, columnStartY, dynamicQuestion + "Time_" + i, Color.black, columnFontSize, TextAnchor.MiddleLeft, 
					false, true, i == 4);
					
				DisplayLabel(column3X, columnStartY, dynamicQuestion + "Subject_" + i, Color.black, columnFontSize, TextAnchor.MiddleLeft, 
					false, true, i == 4);
				
				columnStartY += columnYSpacing;
			}
			
			float labelOffsetX = 45 * scaleFactor;
			
			// The message body below is the only word-wrapped label, wrapped at a scaled 750-pixel
			// width.
			DisplayLabel(mailWindowRect.x + labelOffsetX, mailWindowRect.y + 356 * scaleFactor, 
				dynamicQuestion + "HeaderBlock", Color.black, mailButtonFontSize, TextAnchor.UpperLeft, false, false, true);
			
			DisplayLabel(mailWindowRect.x + labelOffsetX, mailWindowRect.y + 488 * scaleFactor, 
				dynamicQuestion + "Subject", Color.black, mailButtonFontSize, TextAnchor.UpperLeft, false, false, true);
			
			DisplayLabel(mailWindowRect.x + labelOffsetX, mailWindowRect.y + 560 * scaleFactor, 
				dynamicQuestion + "Message", Color.black, messageFontSize, TextAnchor.UpperLeft, false, false, false, true, 750 * scaleFactor);
		}
		
		// Consuming mouse down and up stops the same click from reaching other GUI code after this
		// layer.
		if(isMouseDown || isMouseUp)
		{
			e.Use();
		}
	}
	
	
	/// <summary>
	/// Keeps a sliding window of the last four digits: "1234" plus 5 becomes "12345", then
	/// Substring(1, 4) gives "2345".
	/// </summary>
	void AddDigit(int digit)
	{
		keyCode += digit;
		
		if(keyCode.Length > 4)
		{
			keyCode = keyCode.Substring(1, keyCode.Length - 1);
		}

		// A match resets all panels, which also clears the code, then calls the correct-PIN
		// subroutine.
		if(keyCode == "1470")
		{
			Reset();
			CallSubroutine("MarkhamPC_CorrectPin");
		}
	}
	
	
	/// <summary>
	/// Handed to the interface manager with each subroutine call; its Trigger is what unblocks this
	/// screen's input.
	/// </summary>
	private class ReturnAction : Phoenix.Gameplay.IAction
	{ 
		public string Name { get; set; } 
		public string ScriptName { get; set; }
 
		PosMoeMarkhamPC parent;
		public ReturnAction(PosMoeMarkhamPC parent) 
		{
			this.parent = parent;
		} 
 
		public void Trigger() 
		{
			parent.waitingOnSubroutine = false;
		}
	}
	
	
	Rect DisplayCenteredLabel(float x, float y, string text, Color color, float fontSize)
	{
		return DisplayLabel(x, y, text, color, fontSize, TextAnchor.MiddleCenter, true, true);
	}
	
	
	Rect DisplayLeftAlignedLabel(float x, float y, string text, Color color, float fontSize)
	{
		return DisplayLabel(x, y, text, color, fontSize, TextAnchor.MiddleLeft, false, true);
	}
	
	
	/// <summary>
	/// Every label string is looked up with this prefix, so the translation key for "Exit" is
	/// "GUI_MarkhamPC_Exit".
	/// </summary>
	static string translatorPrefix = "GUI_MarkhamPC_";
	
	/// <summary>
	/// Positions a label from an anchor point and returns the rect used. Without wrapping the width
	/// is the text's natural maximum width; with wrapping it is the given width. The centering
	/// flags shift x by half the width and y by half the height, and right or lower anchors shift
	/// by the full width or height. For example, a 100-wide centered label at x 500 starts at 400.
	/// </summary>
	Rect DisplayLabel(float x, float y, string text, Color color, float fontSize, TextAnchor textAnchor, 
		bool xCentered, bool yCentered, bool isBold = false, bool wordWrap = false, float wordWrapWidth = 0.0f)
	{
		// Untranslated keys fall back to the raw text, so plain words still show when no entry
		// exists.
		text = PosTranslator.GetValue(translatorPrefix + text, text);
		
		GUIContent content = new GUIContent(text);
		
		GUIStyle labelStyle = new GUIStyle();
		labelStyle.alignment = textAnchor;   
		labelStyle.normal.textColor = color;
		interfaceFont.ForSize(labelStyle, Mathf.CeilToInt(fontSize * scaleFactor));
		labelStyle.wordWrap = wordWrap;
		
		if(isBold)
		{
			labelStyle.fontStyle = FontStyle.Bold;
		}
        
        float minWidth = 0.0f;
        float maxWidth = 0.0f;
		
        if(wordWrap)
        {
        	maxWidth = wordWrapWidth;
        }
        else
        {
			labelStyle.CalcMinMaxWidth(content, out minWidth, out maxWidth);
        }
		
		// Height is measured at the chosen width, so wrapped text grows downward by its number of
		// lines.
		float height = labelStyle.CalcHeight(content, maxWidth);
		
		if(xCentered)
		{
			x -= maxWidth / 2;
		}

        if(yCentered)
		{
			y -= height / 2;
		}
		
		// Right
		if(textAnchor == TextAnchor.LowerRight || textAnchor == TextAnchor.MiddleRight || textAnchor == TextAnchor.UpperRight)
		{
			x -= maxWidth;
		}
		
		// Bottom
		if(textAnchor == TextAnchor.LowerLeft || textAnchor == TextAnchor.LowerCenter || textAnchor == TextAnchor.LowerRight)
		{
			y -= height;
		}
		
		Rect textRect = new Rect(x, y, maxWidth, height);
		GUI.Label(textRect, content, labelStyle);
		
		return textRect;
	}
	
	
	bool DisplayButton(Rect buttonRect, Texture2D button)
	{
		GUI.DrawTexture(buttonRect, button);
		
		return InterpretButton(buttonRect);
	}


	bool DisplayButton(Rect buttonRect, Texture2D button, Vector2 offset)
	{
		GUI.DrawTexture(buttonRect, button);
		
		return InterpretButton(buttonRect, offset);
	}
	

	bool InterpretButton(Rect buttonRect)
	{
		return InterpretButton(buttonRect, false, new Vector2(0, 0));
	}


	bool InterpretButton(Rect buttonRect, bool isOverlay)
	{		
		return InterpretButton(buttonRect, isOverlay, new Vector2(0, 0));
	}


	bool InterpretButton(Rect buttonRect, Vector2 offset)
	{
		return InterpretButton(buttonRect, false, offset);
	}


	/// <summary>
	/// Reports a click only on mouse up inside the offset rect, while no subroutine runs and no
	/// earlier button has claimed this pass. Hovering alone still raises the cursor's hover flag.
	/// </summary>
	bool InterpretButton( Rect buttonRect, bool isOverlay, Vector2 offset  )
	{
		bool p = false;
        Rect buttonRectOffset = new Rect(buttonRect.x + offset.x, buttonRect.y + offset.y, buttonRect.width, buttonRect.height);

        if ( !waitingOnSubroutine && !usedEvent && buttonRectOffset.Contains( mousePos ) )
		{
		    cursorManager.EnableHoverGUIFlag( gameObject );
			if(isMouseUp)
			{
				p = true;
				usedEvent = true;
			}
		}

		return p;
	}


	/// <summary>
	/// Same rules as InterpretButton, but it fires on mouse down instead of mouse up.
	/// </summary>
	bool InterpretButtonDown(Rect buttonRect, Vector2 offset)
	{
		bool p = false;
        Rect buttonRectOffset = new Rect(buttonRect.x + offset.x, buttonRect.y + offset.y, buttonRect.width, buttonRect.height);

        if ( !waitingOnSubroutine && !usedEvent && buttonRectOffset.Contains( mousePos ) )
		{
		    cursorManager.EnableHoverGUIFlag( gameObject );
			if(isMouseDown)
			{
				p = true;
				usedEvent = true;
			}
		}

		return p;
	}


	/// <summary>
	/// Scales the texture by the current factor and centers it on the point; the returned rect is
	/// the origin for child offsets such as keypad buttons.
	/// </summary>
	Rect DisplayCenteredTexture(Texture2D texture, float x, float y)
	{	
		float texWidth = texture.width * scaleFactor;
		float texHeight = texture.height * scaleFactor;
		
		Rect textureRect = new Rect(x - (texWidth / 2), y - (texHeight / 2), texWidth, texHeight);
		GUI.DrawTexture(textureRect, texture);	
		
		return textureRect;
	}


	Rect DisplayHorizontallyCenteredTexture(Texture2D texture, float x, float y)
	{
		float texWidth = texture.width * scaleFactor;
		float texHeight = texture.height * scaleFactor;

		Rect textureRect = new Rect(x - (texWidth / 2), y, texWidth, texHeight);
		GUI.DrawTexture(textureRect, texture);

		return textureRect;
	}


	Rect DisplayVerticallyCenteredTexture(Texture2D texture, float x, float y)
	{
		float texWidth = texture.width * scaleFactor;
		float texHeight = texture.height * scaleFactor;
		
		Rect textureRect = new Rect(x, y - (texHeight / 2), texWidth, texHeight);
		GUI.DrawTexture(textureRect, texture);	
		
		return textureRect;
	}


	Rect DisplayOffsetTexture(Texture2D texture, float x, float y)
	{
		float texWidth = texture.width * scaleFactor;
		float texHeight = texture.height * scaleFactor;
		
		Rect textureRect = new Rect(x, y, texWidth, texHeight);
		GUI.DrawTexture(textureRect, texture);	
		
		return textureRect;
	}
	
	
	/// <summary>
	/// Null or empty names and a missing interface manager do nothing. Otherwise input is blocked
	/// and the event marked used before the call, so no other button in the same pass can react.
	/// </summary>
	void CallSubroutine ( string subroutineName )
    {
		Phoenix.Ui.IInterfaceManager im = Phoenix.LogicManager.LogicManager.InterfaceManager;
		if(im != null)
		{
	        if(subroutineName != null  &&  subroutineName != string.Empty)
	        {
	            waitingOnSubroutine = true;
	            usedEvent = true;

	            im.CallSubroutine ( subroutineName, new ReturnAction ( this ) );
	        }
		}
    }
}
