/*
 * Hands player control from the current player character to another scene object. Play finds the
 * current player, retags both characters, and swaps which navigation controller each has enabled.
 * It moves each character and its direct children onto the matching layer, points the panning
 * camera at the new character and moves the enabled audio listener across. Nothing changes if
 * either character is missing or the new one is already tagged Player.
 */
using UnityEngine;

public class PlayerChangeEvent : GameEvent
{
	public bool muteEvent;

	public GameObject newPlayerCharacter;

	public string newPlayerCharacterName;

	private GameObject oldPlayerCharacter;

	public override void Reload()
	{
		if (this.newPlayerCharacter && this.newPlayerCharacter.name != this.newPlayerCharacterName)
		{
			this.newPlayerCharacterName = this.newPlayerCharacter.name;
		}
	}

	public override void Play()
	{
		if (!this.muteEvent)
		{
			if (!this.newPlayerCharacter)
			{
				this.newPlayerCharacter = GameObject.Find(this.newPlayerCharacterName);
			}
			// Taken before any tag changes, so it refers to the character that was in control.
			this.oldPlayerCharacter = PosGuiLayers.FindPlayer();
			if (this.newPlayerCharacter && this.oldPlayerCharacter && this.newPlayerCharacter.tag != "Player")
			{
				this.oldPlayerCharacter.tag = "NPC";
				this.oldPlayerCharacter.GetComponent<ClickCharacterNavMeshController>().enabled = false;
				this.oldPlayerCharacter.GetComponent<NPCNavMeshController>().enabled = true;
				this.oldPlayerCharacter.layer = LayerMask.NameToLayer("NPC");
				// Iterating a Transform visits only its direct children, so deeper descendants
				// keep their layers.
				foreach (Transform oldPlayerChild in this.oldPlayerCharacter.transform)
				{
					if (oldPlayerChild.gameObject.layer != LayerMask.NameToLayer("NPC"))
					{
						oldPlayerChild.gameObject.layer = LayerMask.NameToLayer("NPC");
					}
				}
				this.newPlayerCharacter.tag = "Player";
				this.newPlayerCharacter.GetComponent<ClickCharacterNavMeshController>().enabled = true;
				this.newPlayerCharacter.GetComponent<NPCNavMeshController>().enabled = false;
				this.newPlayerCharacter.layer = LayerMask.NameToLayer("Player");
				foreach (Transform newPlayerChild in this.newPlayerCharacter.transform)
				{
					if (newPlayerChild.gameObject.layer != LayerMask.NameToLayer("Player"))
					{
						newPlayerChild.gameObject.layer = LayerMask.NameToLayer("Player");
					}
				}
				// The camera follows the new character only when the main camera has a PanCamera
				// component.
				PanCamera panCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<PanCamera>();
				if (panCamera != null)
				{
					panCamera.target = this.newPlayerCharacter;
				}
				// Listeners are swapped only when both characters have one and only the old one is
				// enabled; any other combination is left as it is.
				if (this.newPlayerCharacter.GetComponent<AudioListener>() != null && this.oldPlayerCharacter.GetComponent<AudioListener>() != null && !this.newPlayerCharacter.GetComponent<AudioListener>().enabled && this.oldPlayerCharacter.GetComponent<AudioListener>().enabled)
				{
					Debug.Log("Swapping audio listeners");
					this.newPlayerCharacter.GetComponent<AudioListener>().enabled = true;
					this.oldPlayerCharacter.GetComponent<AudioListener>().enabled = false;
				}
			}
		}
		base.Play();
	}

	public override void Stop()
	{
		base.Stop();
	}
}
