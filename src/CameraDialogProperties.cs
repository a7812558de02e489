/*
 * Holds Inspector data for a dialog camera: a group-camera flag and a list of character names.
 */
using UnityEngine;
using System.Collections.Generic; 
using System.Xml.Serialization; 

[AddComponentMenu("Brightvale Games/Common/CameraDialogProperties")]
public class CameraDialogProperties : MonoBehaviour {
	public bool IsGroupCamera = false;
	public List<string> CharacterNames = new List<string>();
	
}
