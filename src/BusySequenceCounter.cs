/*
 * Declares an empty component that adds a menu entry and no behaviour.
 */
using UnityEngine;

[AddComponentMenu("Example Works/Common/Busy Sequence Counter")]
public class BusySequenceCounter : MonoBehaviour {
}
