using System;
using System.Collections;
using UnityEngine;
using Phoenix.Ui;
using Phoenix.Utilities;
using LogicManager = Phoenix.LogicManager.LogicManager;

/// <summary>
/// Timeline event that plays a speaker's voice line, shows its caption and drives lipsync and head
/// turning. The static currentDialogEvent holds the most recently played line, and both skipping
/// and unducking read it.
/// </summary>
public class DialogEvent : GameEvent
{

	public bool muteEvent = false;
	protected AudioSource source;
	public bool dialogSkippable = true;		// This bool is for a whole new batch of dialog that needs to have the skip option turned off.
	public float lipsyncWeight = 1;

	[SerializeField]
	protected byte[] lineIdentifierData;

	public bool disableLipsync = false;

	public string lineID;

	public string overrideName;
	public string audioFolderName;
	
	public bool alwaysUseDefaultColor;
	public Color defaultColor = Color.white;

	protected string subtitleSpeaker;
	
	public GameObject speaker = null;
	public string speakerName;

	public float speakerVolume = 1;

	// The headTurnStartSpeed is the speed at which the speaking character's head turns
	// to look at the object.
	[HideInInspector]
	public float headTurnStartSpeed = 0.75f;

	[HideInInspector]
	public float headTurnStopSpeed = 0.5f;
	
	[HideInInspector]
	public GameObject currentSpeaker;
	[HideInInspector]
	public GameObject faceTargetPlayer;
	
	private string importName;
		
	private string[] lineIDBreakup;		// Used in SetSpeaker
	[HideInInspector]
	public AudioClip tempclip;
	
	protected static DialogEvent currentDialogEvent;
	
	protected Transform parentSequence;
	
	protected Component eventType;
	
	protected bool alreadyPlaying;

	[HideInInspector]
	public bool foundClip = false;

	private Quaternion initialRotation;
	private Quaternion desiredRotation;
	private Vector3 relativePosition;

	public bool faceObject = false;
	
	[HideInInspector]
	public Vector3 temporaryObjectPosition;
	
	/// <summary>
	/// The id is serialized as raw bytes in lineIdentifierData. Each get converts those bytes
	/// again, and each set replaces them.
	/// </summary>
	public Guid lineUUID {
		get {
			return PosUUID.UuidFromBytes(lineIdentifierData);
		}
		set {
			lineIdentifierData = PosUUID.UuidToBytes(value);
		}
	}
	
	/// <summary>
	/// Refreshes the clip and sets duration to its length. The speech map takes priority; without
	/// it only one folder is tried, audioFolderName if set, otherwise speakerName.
	/// </summary>
	public override void Reload()
	{
		if (speakerName == string.Empty)
		{
			SetSpeaker();
		}
		
		if (PosSpeechMap.HasSpeechMap()) {
			tempclip = PosSpeechMap.GetAudio(lineID);
		} else if (audioFolderName == string.Empty) {
			tempclip = Resources.Load("Audio/Speech/" + speakerName + "/" + lineID) as AudioClip;
		}
		else {
			tempclip = Resources.Load("Audio/Speech/" + audioFolderName + "/" + lineID) as AudioClip;
		}
		if (tempclip)
		{
			// The length goes through TimeSpan text and back. For example, 2.5 seconds becomes
			// "00:00:02.5000000" and parses back to 2.5 seconds.
			duration = TimeSpan.Parse(TimeSpan.FromSeconds(tempclip.length).ToString());
		}
		
		// This part checks if the duration is the same as the actual sound bite and then resets it if it
		// is not.
		if (tempclip)
		{
			if (duration != TimeSpan.Parse(TimeSpan.FromSeconds(tempclip.length).ToString()))
			{
				duration = TimeSpan.Parse(TimeSpan.FromSeconds(tempclip.length).ToString());
			}
		}
	}

	/// <summary>
	/// Muted events never load a clip. Lookup order is speech map, then the overrideName folder,
	/// then the speakerName folder, then audioFolderName.
	/// </summary>
	public void Start()
	{
		if (muteEvent == false)
		{
			SetSpeaker();
			
			if (PosSpeechMap.HasSpeechMap()) {
				tempclip = PosSpeechMap.GetAudio(lineID);
			}
			else {
				if (overrideName != string.Empty) {
					tempclip = Resources.Load("Audio/Speech/" + overrideName + "/" + lineID) as AudioClip;
					if ((tempclip == null) && (speakerName != null) && (speakerName != string.Empty)) {
						// If we didn't find it with the override name, fall back and check for the speaker name.
						tempclip = Resources.Load("Audio/Speech/" + speakerName + "/" + lineID) as AudioClip;
					}
				} else {
					tempclip = Resources.Load("Audio/Speech/" + speakerName + "/" + lineID) as AudioClip;
				}
				
				if ((tempclip == null) && (audioFolderName != string.Empty)) {
					// If we didn't find it with the override name or speaker name, fall back and use the audio folder, if there is one.
					tempclip = Resources.Load("Audio/Speech/" + audioFolderName + "/" + lineID) as AudioClip;
				}
			}
			if (tempclip != null)
			{
				duration = TimeSpan.Parse(TimeSpan.FromSeconds(tempclip.length).ToString());								// For some odd chain of reasons, 
																																// duration must be set before Play.
			
			}
		}																														
	}
	
	/// <summary>
	/// Splits lineID on '_' and picks the first match in this order. For "X_Y_Z" that is "X" (only
	/// if it has an AudioSource and "Y" is not found), "Y" (only if "X" is not found and "Y" has an
	/// AudioSource), "X Y", "X Y Z", "XWithLocomotion", and finally the player.
	/// </summary>
	protected virtual void SetSpeaker()
	{	
		if (muteEvent == false)
		{
			// For new speaker naming standard.
			lineIDBreakup = lineID.Split('_');
			string splitA = string.Empty, splitAB = string.Empty, splitABConcat = string.Empty;
			string splitB = string.Empty;
			string splitC = string.Empty;
			string splitCConcat = string.Empty;
			
			if (lineIDBreakup.Length > 0)
			{
				splitA = lineIDBreakup[0];
			}
			
			if (lineIDBreakup.Length > 1)
			{
				splitB = lineIDBreakup[1];
				splitAB = splitA + " " + splitB;
				if (lineIDBreakup.Length > 2)
				{
					splitC = lineIDBreakup[2];
				}
				// With exactly two parts splitC stays empty, so this gives "X Y " with a trailing
				// space.
				splitCConcat = splitA + " " + splitB + " " + splitC;
			}
			
			if ((GameObject.Find(splitA) != null) && (GameObject.Find(splitA).GetComponent<AudioSource>() != null) 
					&& (GameObject.Find(splitB) == null))
			{
				speakerName = splitA;
				speaker = GameObject.Find(splitA);
			}
			else if ((GameObject.Find(splitA) == null) && (GameObject.Find(splitB) != null) 
					&& (GameObject.Find(splitB).GetComponent<AudioSource>() != null))
			{
				speakerName = splitB;
				speaker = GameObject.Find(splitB);
			}
			else if ((GameObject.Find(splitAB) != null))
			{
				speakerName = splitAB;
				speaker = GameObject.Find(splitAB);
			}
			else if ((GameObject.Find(splitCConcat) != null))
			{
				speakerName = splitCConcat;
				speaker = GameObject.Find(splitCConcat);
			}
			else if (GameObject.Find(splitA + "WithLocomotion") != null)
			{
				speakerName = splitA;
				speaker = GameObject.Find(splitA + "WithLocomotion");
			}
			else
			{
				// The name stays the first part even though the player speaks, so clip paths still
				// use that folder.
				speakerName = splitA;
				speaker = PosGuiLayers.FindPlayer();
			}

			if (speaker) {
				source = speaker.GetComponent<AudioSource>();
			}
			else {
				Debug.LogWarning("Scene has no Player object to use for default dialog");
			}
		}
	}
	
	/// <summary>
	/// Registers this as the current line before anything else so that skipping and the delayed
	/// unduck can see it. Muted events skip straight to base.Play.
	/// </summary>
	public override void Play()
	{
		if (muteEvent == false)
		{
			currentDialogEvent = this;
			
			if (PosGuiLayers.SkippingGameEvent == true) {		// PosGuiLayers.SkippingGameEvent is not automatically set to false and must be.
				PosGuiLayers.SkippingGameEvent = false;		// ...otherwise Dialog events following, who are not on a camera track,
				LogicManager.InterfaceManager.SetTimeScale(1f);
				// will be sped up. An exception will be thrown later, since the caption needs a duration 
				// that must be divisible by four in order for it to show properly.
			}
			
			SetSpeaker();
			faceTargetPlayer = speaker;
			
			if (disableLipsync && (speaker.tag != "AudioOnlyNPC")) {
				if ((speaker.animation.GetClip("LipsyncMouthOpen") != null) && (speaker.GetComponent<Lipsync>() != null)) {
					speaker.animation["LipsyncMouthOpen"].enabled = false;
					speaker.GetComponent<Lipsync>().enabled = false;
				}
			}
			
			// Check for Lipsync component and turn on the animation, even if on a background sequence.  We don't want toggling
			// between background and foreground sequences playing different animations, seeing how we don't have animations
			// for entering and exiting the conversation state.
			if (speaker.GetComponent<Lipsync>() != null)
			{
				speaker.GetComponent<Lipsync>().currentWeight = lipsyncWeight;
				if (speaker.animation["LipsyncMouthOpen"].enabled == false && disableLipsync == false) {
					speaker.animation["LipsyncMouthOpen"].enabled = true;
				}
			}
			
			// Other audio is held at half level while the line plays. UnduckAudio restores it
			// after Stop.
			PosGuiLayers.AudioMultiplier = 0.5f;
			PosPrefsManager.UpdateAudioVolumes();
			
			if (PosSpeechMap.HasSpeechMap()) {
				tempclip = PosSpeechMap.GetAudio(lineID);
			}
			else {
				tempclip = Resources.Load("Audio/Speech/" + speakerName + "/" + lineID) as AudioClip;
			}
			if (tempclip)
			{
				duration = TimeSpan.Parse(TimeSpan.FromSeconds(tempclip.length).ToString());
			}
			
			// This part makes sure an error doesn't occur if the audio source is null.
			if (speaker == null)
			{
				SetSpeaker();
				if (!source)
				{
					Debug.LogWarning("The speaker " + speakerName + "doesn't have an Audio Source.");
				}
			}
			
			// The voice level scales by the player's voice setting. For example, 0.8 times 0.5
			// gives 0.4.
			if (speaker.GetComponent<AudioSource>() != null) {
				speaker.GetComponent<AudioSource>().volume = speakerVolume * PosPrefsManager.GetFullVoicesVolume();

			}
			
			Color tempBackgroundColor = defaultColor;
			if (speaker) {
				source = speaker.GetComponent<AudioSource>();
				if (!alwaysUseDefaultColor && speaker.GetComponent<CharacterProperties>() != null) {
					tempBackgroundColor = speaker.GetComponent<CharacterProperties>().subtitleBG;
				}
			}
			
			// A missing clip is only logged. base.Play still runs, so the timeline keeps going
			// without audio.
			bool clipLoaded = true;
			// Only the override branch has the speaker and audio-folder fallbacks. Without an
			// override only the speakerName folder is searched.
			if (overrideName != string.Empty)
			{
				UnityEngine.Object tempURL;
				if (PosSpeechMap.HasSpeechMap()) {
					tempURL = PosSpeechMap.GetAudio(lineID);
				}
				else {
					tempURL = Resources.Load("Audio/Speech/" + overrideName + "/" + lineID);
					if ((tempURL == null) && (speakerName != null) && (speakerName != string.Empty)) {
						// If we didn't find it with the override name, fall back and check for the speaker name.
						tempURL = Resources.Load("Audio/Speech/" + speakerName + "/" + lineID);
					}
					if ((tempURL == null) && (audioFolderName != string.Empty)) {
						// If we didn't find it with the override name or speaker name, fall back and use the audio folder, if there is one.
						tempURL = Resources.Load("Audio/Speech/" + audioFolderName + "/" + lineID);
					}
				}
				
				if (source != null && tempURL != null) {
					foundClip = true;
					source.clip = tempURL as AudioClip;		// Loads the clip from the Resources.Load
					duration = TimeSpan.Parse(TimeSpan.FromSeconds(source.clip.length).ToString());

				}
				
				if (tempURL == null) {
					clipLoaded = false;
				}
			}
			else
			{
				UnityEngine.Object tempURL;
				if (PosSpeechMap.HasSpeechMap()) {
					tempURL = PosSpeechMap.GetAudio(lineID);
				}
				else {
					tempURL = Resources.Load("Audio/Speech/" + speakerName + "/" + lineID);
				}

				if (source != null && tempURL != null) {
					foundClip = true;
					source.clip = tempURL as AudioClip;		// Loads the clip from the Resources.Load
					duration = TimeSpan.Parse(TimeSpan.FromSeconds(source.clip.length).ToString());
				}
				
				if (tempURL == null) {
					clipLoaded = false;
				}
			}
			if (!clipLoaded) {
				Debug.LogError("Can't find audio file for this line id: " + lineID + " of speaker " + speakerName + " in audio folder (may be blank) " + audioFolderName);
			}
				
			// alreadyPlaying stops a repeated Play from restarting the clip before Stop clears it.
			if (source != null && source.clip != null && !alreadyPlaying && foundClip)
			{
				// This part checks if the duration is the same as the actual sound bite and then resets it if it
				// is not. This is necessary just in case something is wrong between the imported clip and the GUI.
				if (duration != TimeSpan.Parse(TimeSpan.FromSeconds(source.clip.length).ToString()))
				{
					duration = TimeSpan.Parse(TimeSpan.FromSeconds(source.clip.length).ToString());
				}
				
				alreadyPlaying = true;
				source.Play();
			}

			// New options to ask the faceTargetPlayer to head turn when speaking.
			// The GameObject to turn is the faceTargetPlayer, usually initialized when
			// the speaker actually speaks.
			
			if (faceObject && PosGuiLayers.lastClickedObject != null && GameObject.Find(PosGuiLayers.lastClickedObject.name) != null && faceTargetPlayer.GetComponent<HeadLookControllerAdvanced>() != null)
			{
				if ( faceTargetPlayer.GetComponent<HeadLookNoticeTarget>() != null )
				{
					faceTargetPlayer.GetComponent<HeadLookNoticeTarget>().mute = true;
				}
				// Turns toward the last clicked object at headTurnStartSpeed. The notice behaviour
				// is muted so it doesn't pull the head away; Stop undoes both.
				faceTargetPlayer.GetComponent<HeadLookControllerAdvanced>().speedMultiplier = headTurnStartSpeed;
				faceTargetPlayer.GetComponent<HeadLookControllerAdvanced>().targetObject = PosGuiLayers.lastClickedObject;
				faceTargetPlayer.GetComponent<HeadLookControllerAdvanced>().useTargetObject = true;
			}

			// A missing translation becomes "<lineID> Is Missing", so that text is shown rather
			// than nothing.
			string value = PosTranslator.GetValue( lineID, lineID + " Is Missing" ).Trim();
			
			if (overrideName == string.Empty)
			{
				if (speaker && speaker.GetComponent<CharacterProperties>() != null)
				{
					subtitleSpeaker = speaker.GetComponent<CharacterProperties>().subtitleName;				// Assigns the Subtitle, which can be different from the
																												// speaker name (script).
				} else {
					// Placeholder shown when the speaker has no CharacterProperties.
					subtitleSpeaker = "Override me";
				}
			}
			else
			{
				subtitleSpeaker = overrideName;
			}
			
			if ( value != null && value.Length > 0 )
			{
				// The caption is keyed by lineID. Stop hides it with the same key.
				LogicManager.InterfaceManager.Caption.Display( lineID, subtitleSpeaker + ": " + value, tempBackgroundColor, true );
			}
		}
		base.Play();
	}

	public void PlayBaseFromChild() {
		// Call this from subclasses that don't want to use the
		// body in DialogEvent.  They'll still do their own stuff,
		// but this will get them the good stuff.
		base.Play();
	}
	
	/// <summary>
	/// Fast-forwards at 35 times speed and cuts the audio. The next Play or Stop clears the flag
	/// and restores a time scale of 1.
	/// </summary>
	private void SkipSequence()
	{
		
		LogicManager.InterfaceManager.SetTimeScale(35f);
		PosGuiLayers.SkippingGameEvent = true;
		
		if (source != null) {
			source.Stop();
		}
	}
	
	public override void Stop()
	{
		if (muteEvent == false)
		{
			// Only cleared if no later line has already become current, so that line is not lost.
			if (currentDialogEvent == this)
			{
				currentDialogEvent = null;
			}
			
			// New options to ask the faceTargetPlayer to head turn when speaking.
			// The GameObject to turn is the faceTargetPlayer, usually initialized when
			// the speaker actually speaks.
			
			if (faceObject && PosGuiLayers.lastClickedObject != null && GameObject.Find(PosGuiLayers.lastClickedObject.name) != null && faceTargetPlayer.GetComponent<HeadLookControllerAdvanced>() != null)
			{
				if ( faceTargetPlayer.GetComponent<HeadLookNoticeTarget>() != null )
				{
					faceTargetPlayer.GetComponent<HeadLookNoticeTarget>().mute = false;
				}
				faceTargetPlayer.GetComponent<HeadLookControllerAdvanced>().speedMultiplier = headTurnStopSpeed;
				faceTargetPlayer.GetComponent<HeadLookControllerAdvanced>().targetObject = faceTargetPlayer.GetComponent<HeadLookControllerAdvanced>().defaultTargetObject;
			}
			
			// Unduck the master theme audio.
			Invoke("UnduckAudio", 1f);


			LogicManager.InterfaceManager.Caption.Hide( lineID );


			// Ends any skip in progress so that following events run at normal speed.
			if (PosGuiLayers.SkippingGameEvent == true)
			{
				PosGuiLayers.SkippingGameEvent = false;
				LogicManager.InterfaceManager.SetTimeScale(1f);
			}
			
			// Restores the lipsync parts that Play switched off for this line.
			if (disableLipsync && (speaker) && (speaker.tag != "AudioOnlyNPC")) {
				if ((speaker.animation.GetClip("LipsyncMouthOpen") != null) && (speaker.GetComponent<Lipsync>() != null)) {
					speaker.animation["LipsyncMouthOpen"].enabled = true;
					speaker.GetComponent<Lipsync>().enabled = true;
				}
			}
			
			
			// Stop the animation for mouth movement.
			if (!disableLipsync && speaker && speaker.GetComponent<Lipsync>() != null) {
				speaker.animation["LipsyncMouthOpen"].enabled = false;
			}
			
			alreadyPlaying = false;
		}
		
		// This part moved down here because it was overriding the YouDontTalkAnymore() method
		// (potentially) and thus not actually turning off the 
		// GUILayers.currentSubtitleShown.state (and showSubtitle) properties.
		base.Stop();
	}
	
	// Used to un-Duck the main theme audio.
	private void UnduckAudio()
	{
		// Runs one second after Stop. Audio stays ducked if another line has become current, so
		// back-to-back lines don't flicker in volume.
		if (currentDialogEvent == null)
		{
			PosGuiLayers.AudioMultiplier = 1;
			PosPrefsManager.UpdateAudioVolumes();
		}
	}
	
	public void UpdateImported()
	{
		SetSpeaker();
	}

	/// <summary>
	/// Requires the parent to carry a Sequence. Lines in background sequences are never skippable.
	/// </summary>
	public static bool HasSkippableDialogEvent() {
		if (currentDialogEvent != null && currentDialogEvent.dialogSkippable && !currentDialogEvent.transform.parent.GetComponent<Sequence>().isBackgroundSequence)
			return true;
		
		return false;

	}
	
	public static void SkipCurrentDialogEvent()
	{

		// Ignored while a skip is already running, so a repeated press doesn't restart it.
		if (currentDialogEvent != null && currentDialogEvent.dialogSkippable && !currentDialogEvent.transform.parent.GetComponent<Sequence>().isBackgroundSequence && !PosGuiLayers.SkippingGameEvent)
		{
			if (currentDialogEvent.faceObject)
				currentDialogEvent.ImmediateTurn();
			currentDialogEvent.SkipSequence();
		}
	}
	
	/// <summary>
	/// GetComponentsInChildren also returns the parent itself. Only events that are currently
	/// playing are stopped early.
	/// </summary>
	public void StopAllCurrentEvents() {

		parentSequence = transform.parent;
		
		Transform[] timelineEvents = parentSequence.GetComponentsInChildren<Transform>();
		
		foreach(Transform timelineE in timelineEvents)
		{
			
			if (timelineE.GetComponent<AnimEvent>() != null)
			{
				if (timelineE.GetComponent<AnimEvent>().animEventPlaying)
				{
					timelineE.GetComponent<AnimEvent>().StopEarly();
				}
			}
			if (timelineE.GetComponent<ExtraCameraEvent>() != null)
			{
				if (timelineE.GetComponent<ExtraCameraEvent>().extraCameraEventPlaying == true)
				{
					timelineE.GetComponent<ExtraCameraEvent>().StopEarly();
				}
			}
			if (timelineE.GetComponent<EyesEvent>() != null)
			{
				if (timelineE.GetComponent<EyesEvent>().eyesEventPlaying == true)
				{
					timelineE.GetComponent<EyesEvent>().StopEarly();
				}
			}
			if (timelineE.GetComponent<EmotionEvent>() != null)
			{
				if (timelineE.GetComponent<EmotionEvent>().emotionEventPlaying == true)
				{
					timelineE.GetComponent<EmotionEvent>().StopEarly();
				}
			}
			if (timelineE.GetComponent<LookAtEvent>() != null)
			{
				if (timelineE.GetComponent<LookAtEvent>().lookAtEventPlaying == true)
				{
					timelineE.GetComponent<LookAtEvent>().StopEarly();
				}
			}
		}
	}

	public void ImmediateTurn()
	{
	}
	
	/// <summary>
	/// Coroutine that turns the speaker's whole transform 4% toward the target about every 15 ms.
	/// It stops once within 25 degrees, so the facing is never exact. The direction is recomputed
	/// each step because the speaker may move.
	/// </summary>
	public IEnumerator FaceObject(Vector3 objectLocation)
	{
		relativePosition = objectLocation - speaker.transform.position;
		desiredRotation = Quaternion.LookRotation(relativePosition);
		float cutoffAngle = 25f;
		
		while (Quaternion.Angle(speaker.transform.rotation, desiredRotation) > cutoffAngle)
		{
			speaker.transform.rotation = Quaternion.Slerp(speaker.transform.rotation, desiredRotation, 0.04f);
			relativePosition = objectLocation - speaker.transform.position;
			desiredRotation = Quaternion.LookRotation(relativePosition);
			yield return new WaitForSeconds(0.015f);
		}
	}
	
}
