/*
 * Holds one public string, Text, on a GameObject, with no behaviour.
 */
using UnityEngine;

public class StringContainer : MonoBehaviour {
	
	public string Text;
}
