// Stands for the path-finding middleware's cut component (xaitMap's XaitCutComponent), which marks
// its object as a hole cut out of the walkable area. The game only looks for the component
// (WalkingAreaCutEvent) and calls none of its members, and this replacement has no walkable area
// to cut: it is the marker alone.
using UnityEngine;

public class XaitCutComponent : MonoBehaviour
{
}
