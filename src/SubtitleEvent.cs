using UnityEngine;
using LogicManager = Phoenix.LogicManager.LogicManager;

/// <summary>
/// A spoken line without voice: shows the caption of lineID, with the speaker's subtitle name and
/// colour, for the event's duration as the timeline gives it. No clip is loaded, so the duration
/// is never taken from audio and no sound is ducked. Stop hides the caption (DialogEvent.Stop).
/// </summary>
public class SubtitleEvent : DialogEvent
{
	public new void Start()
	{
		if (muteEvent == false)
		{
			SetSpeaker();
		}
	}
	
	public override void Reload()
	{
		if (speakerName == string.Empty)
		{
			SetSpeaker();
		}
	}
	
	public override void Play()
	{
		if (muteEvent == false)
		{
			SetSpeaker();
			faceTargetPlayer = speaker;
			
			Color backgroundColor = defaultColor;
			if (overrideName == string.Empty)
			{
				if (speaker && speaker.GetComponent<CharacterProperties>() != null)
				{
					subtitleSpeaker = speaker.GetComponent<CharacterProperties>().subtitleName;
				} else {
					subtitleSpeaker = "Override me";
				}
			}
			else
			{
				subtitleSpeaker = overrideName;
			}
			if (!alwaysUseDefaultColor && speaker && speaker.GetComponent<CharacterProperties>() != null)
			{
				backgroundColor = speaker.GetComponent<CharacterProperties>().subtitleBG;
			}
			
			string value = PosTranslator.GetValue(lineID, lineID + " Is Missing").Trim();
			if (value.Length > 0)
			{
				// Without audio the caption shows whatever the player's subtitle setting.
				LogicManager.InterfaceManager.Caption.Display(lineID, subtitleSpeaker + ": " + value, backgroundColor, false);
			}
		}
		PlayBaseFromChild();
	}
}
