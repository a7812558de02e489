using UnityEngine;

/// <summary>
/// The player's click-to-walk. A free click on the scene (the interface manager's WalkCharacter)
/// sends the character, through its XaitMoveComponent, to the point of the ground under the
/// mouse: the level of the character's feet. Walk events send it to their markers with
/// startWalkEvent and turn it to a marker's facing with endWalkEvent. PlayerChangeEvent switches
/// this off on a character that stops being the player.
/// </summary>
public class ClickCharacterNavMeshController : NavMeshWalker {
	
	/// <summary>
	/// How far the character moved in the last frame; 0 while it stands.
	/// </summary>
	public float distanceChanged;
	
	private Vector3 lastPosition;
	
	void Start () {
		lastPosition = transform.position;
	}
	
	void LateUpdate () {
		distanceChanged = Vector3.Distance(transform.position, lastPosition);
		lastPosition = transform.position;
	}
	
	/// <summary>
	/// Walks to the clicked point unless walking is off; the click is used up by the walk.
	/// </summary>
	public override void WalkCharacter () {
		if (!enabled || PosGuiLayers.NoWalking || !PosGuiLayers.CharacterPathClick || Camera.main == null) {
			return;
		}
		Ray clickRay = Camera.main.ScreenPointToRay(PosGuiLayers.clickedPos);
		Plane ground = new Plane(Vector3.up, transform.position);
		float distance;
		if (ground.Raycast(clickRay, out distance)) {
			PosGuiLayers.CharacterPathClick = false;
			StopCoroutine("FinalNavRotation");
			startWalkEvent(clickRay.GetPoint(distance));
		}
	}
	
}
