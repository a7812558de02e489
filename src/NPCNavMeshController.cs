using UnityEngine;

/// <summary>
/// Walks a non-player character for the walk events: startWalkEvent sends it, through its
/// XaitMoveComponent, to a point, and endWalkEvent turns it to a marker's facing. The player's
/// counterpart, which also walks on free clicks, is ClickCharacterNavMeshController;
/// PlayerChangeEvent switches between the two.
/// </summary>
public class NPCNavMeshController : NavMeshWalker {
	
	/// <summary>
	/// A character that is not the player does not walk on free clicks.
	/// </summary>
	public override void WalkCharacter () {
	}
}
