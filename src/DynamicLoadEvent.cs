/*
 * Spawns a prefab from Resources as one step in a run of game events. Play maps objectType to a
 * category folder and makes sure a root object with that folder's name exists. Unless an object
 * named nameOfObject is already in the scene, it then loads
 * "DynamicLoad/<folder>/[subfolderName/]nameOfObject", instantiates it, renames it through
 * NameObject and parents it. The starting marker is taken from its reference first and from its
 * stored name second.
 */
using UnityEngine;

public class DynamicLoadEvent : GameEvent {	
	
	public bool muteEvent = false;
	
	public enum LoadOptionsEnum {Character, OtherCamera, Item, Background, OtherLight}
	public LoadOptionsEnum objectType;
	
	public string nameOfObject;
	public string newObjectName;
	public string subfolderName;
	/// <summary>
	/// Characters spawn at this marker's pose. Cameras, Backgrounds and Items are moved to it, and
	/// Cameras and Backgrounds are also parented under the object found by
	/// startingPositionMarkerName.
	/// </summary>
	public GameObject startingPositionMarker;
	public string startingPositionMarkerName;
	
	private string objectFolder;
	
	/// <summary>
	/// Holds the most recently spawned instance; NameObject and the parenting steps in Play act on
	/// it.
	/// </summary>
	private GameObject instanceObject1;
	private GameObject instanceObject2;

	// Use this for initialization
	public void Start () {
	}
	
	public override void Reload() {
		// Copies the assigned marker's name so that Play can fall back to GameObject.Find when the
		// reference is empty.
		if (startingPositionMarker && startingPositionMarker.name != null && startingPositionMarker.name != startingPositionMarkerName) {
			startingPositionMarkerName = startingPositionMarker.name;
		}
	}
	
	public override void Play(){
		if (!muteEvent) {
			
			switch (objectType) {
				case LoadOptionsEnum.Character:
				objectFolder = "Characters";
				break;
				case LoadOptionsEnum.OtherCamera:
					objectFolder = "Cameras";
					break;
				case LoadOptionsEnum.Item:
					objectFolder = "Items";
					break;
				case LoadOptionsEnum.Background:
					objectFolder = "Backgrounds";
					break;
				case LoadOptionsEnum.OtherLight:
					objectFolder = "Lights";
					break;
			}
			
			// This falls back to a name lookup; if that also fails, the marker-based steps below
			// are skipped.
			if (!startingPositionMarker) {
				startingPositionMarker = GameObject.Find(startingPositionMarkerName);	
			}
			
			// Creates an empty root named after the folder, for example "Items", if none exists
			// yet, so the parenting lookups by folder name below can find it.
			if (GameObject.Find(objectFolder) == null) {
				new GameObject(objectFolder);
			}
			
			
			// Each branch below runs only for its own folder, and only when no object named
			// nameOfObject exists, so a second Play with the same name loads nothing. For example,
			// nameOfObject "Guard" with subfolderName "Town" loads
			// "DynamicLoad/Characters/Town/Guard".
			if (objectFolder == "Characters" && GameObject.Find(nameOfObject) == null) {
				
				Object preFab = null;
				
				if (subfolderName != string.Empty) {
					preFab = Resources.Load("DynamicLoad/Characters/" + subfolderName + "/" + nameOfObject);	
				} else {
					preFab = Resources.Load("DynamicLoad/Characters/" + nameOfObject);	
				}

				// Characters are instantiated directly at the marker's position and rotation, not
				// moved afterwards.
				if (startingPositionMarker) {
					instanceObject1 = Instantiate(preFab, startingPositionMarker.transform.position, startingPositionMarker.transform.rotation) as GameObject;
				} else {
					instanceObject1 = Instantiate(preFab) as GameObject;
				}
				
				NameObject();
				
				instanceObject1.transform.parent = GameObject.Find("Characters").transform;
				
				// If a companion object named nameOfObject plus "_SceneAnimationPreloader" exists,
				// its SceneAnimationList.animPreloader is called once the character is in place.
				if (GameObject.Find(nameOfObject + "_SceneAnimationPreloader")) {
					GameObject.Find(nameOfObject + "_SceneAnimationPreloader").GetComponent<SceneAnimationList>().animPreloader();
				}
				
			}

			if (objectFolder == "Cameras" && GameObject.Find(nameOfObject) == null) {
				if (subfolderName != string.Empty) {
					instanceObject1 = Instantiate(Resources.Load("DynamicLoad/Cameras/" + subfolderName + "/" + nameOfObject)) as GameObject;
				} else {
					instanceObject1 = Instantiate(Resources.Load("DynamicLoad/Cameras/" + nameOfObject)) as GameObject;
				}
				NameObject();
				if (startingPositionMarker) {
					instanceObject1.transform.position = startingPositionMarker.transform.position;
					instanceObject1.transform.rotation = startingPositionMarker.transform.rotation;
					instanceObject1.transform.parent = GameObject.Find(startingPositionMarkerName).transform;
				} else {			
					instanceObject1.transform.parent = GameObject.Find("Cameras").transform;
				}
			}
			
			if (objectFolder == "Backgrounds" && GameObject.Find(nameOfObject) == null) {
				if (subfolderName != string.Empty) {
					instanceObject1 = Instantiate(Resources.Load("DynamicLoad/Backgrounds/" + subfolderName + "/" + nameOfObject)) as GameObject;
				} else {
					instanceObject1 = Instantiate(Resources.Load("DynamicLoad/Backgrounds/" + nameOfObject)) as GameObject;
				}
				NameObject();
				if (startingPositionMarker) {
					instanceObject1.transform.position = startingPositionMarker.transform.position;
					instanceObject1.transform.rotation = startingPositionMarker.transform.rotation;
					instanceObject1.transform.parent = GameObject.Find(startingPositionMarkerName).transform;
				} else {
					// Without a marker, backgrounds are parented under an object named "Geo", not
					// under the "Backgrounds" root created above.
					instanceObject1.transform.parent = GameObject.Find("Geo").transform;
				}
			}
			
			if (objectFolder == "Items" && GameObject.Find(nameOfObject) == null) {
				if (subfolderName != string.Empty) {
					instanceObject1 = Instantiate(Resources.Load("DynamicLoad/Items/" + subfolderName + "/" + nameOfObject)) as GameObject;
				} else {
					instanceObject1 = Instantiate(Resources.Load("DynamicLoad/Items/" + nameOfObject)) as GameObject;
				}
				NameObject();
				// Items placed at the marker keep that pose but are parented neither to the marker
				// nor to the "Items" root.
				if (startingPositionMarker) {
					instanceObject1.transform.position = startingPositionMarker.transform.position;
					instanceObject1.transform.rotation = startingPositionMarker.transform.rotation;
				} else {
					instanceObject1.transform.parent = GameObject.Find("Items").transform;
				}
			}
			
			// Lights ignore the marker and go under the "Lights" root.
			if (objectFolder == "Lights" && GameObject.Find(nameOfObject) == null) {
				if (subfolderName != string.Empty) {
					instanceObject1 = Instantiate(Resources.Load("DynamicLoad/Lights/" + subfolderName + "/" + nameOfObject)) as GameObject;
				} else {
					instanceObject1 = Instantiate(Resources.Load("DynamicLoad/Lights/" + nameOfObject)) as GameObject;
				}
				NameObject();
				instanceObject1.transform.parent = GameObject.Find("Lights").transform;
			}
		}
		base.Play();
	}
	
	public void OnGUI() {

	}
	
	public void NameObject() {
		// Uses newObjectName unless it is the empty string; otherwise the instance keeps the
		// prefab's plain name, nameOfObject.
		if (newObjectName != string.Empty) {
			instanceObject1.name = newObjectName;
		} else {
			instanceObject1.name = nameOfObject;
		}
	}
		
	public override void UpdateState() {
		
	}
	
	public override void Stop(){
		
		base.Stop();
	}
}
