/*
 * Holds Inspector flags and name strings for a background mesh and a light group; Start and
 * LateUpdate are empty.
 */
using UnityEngine;
using System.Xml.Serialization; 

[AddComponentMenu("Brightvale Games/Camera/DynamicLoadProperties")]
public class DynamicLoadProperties : MonoBehaviour {
	public bool useCustomBGMesh = false;
	public string customBGMeshName;
	public bool useCustomLightgroup = false;
	public string customLightgroupName;
	public bool loadBGMesh = true;
	public bool loadLightgroup = true;
	
	void Start () {
	
	}
	
	void LateUpdate () {
	
	}
}
