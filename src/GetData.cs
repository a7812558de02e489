/*
 * Restores the Sequence on the same object from a serialized text resource named after it. Reload,
 * run once from Start, sets the duration and adds tracks when the count differs. It then
 * re-creates each stored event and logs a warning for any that throws a null reference.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GetData : MonoBehaviour {
	SequenceData storedData;
	string _data;
	bool loaded;
	
	void LoadXML()
	{
		Sequence seqTemp = GetComponent<Sequence>();
		if (seqTemp != null)
		{
			// The resource path is SequenceData/ plus the Sequence name plus StoredData. If it is
			// missing, _data stays null and Reload skips restoring.
			TextAsset thisTextAsset = (TextAsset)Resources.Load("SequenceData/"+seqTemp.name+"StoredData");
			if (thisTextAsset != null)
			{
				_data = thisTextAsset.ToString();
			}
		}
	}
	
	void Start()
	{
		Reload();
	}
	
	void Reload()
	{
		if (loaded == false)
		{
			loaded = true;
			storedData = new SequenceData();
			LoadXML();
			if (_data != null)
			{
				storedData = (SequenceData)SequenceData.DeserializeObject(_data);
				GetComponent<Sequence>().Duration = System.TimeSpan.Parse(storedData.data.sequenceLength);
				if (GetComponent<Sequence>().tracks.Count != storedData.data.numOfTracks)
				{
					// get & set track names
					if (storedData.data.trackNames.Count == 0)
					{
						for (int x=0; x< storedData.data.numOfTracks; x++)
						{
							GetComponent<Sequence>().AddTrack("Track " + x);
						}
					}
					else
					{
						for (int x=0; x< storedData.data.numOfTracks; x++)
						{
							GetComponent<Sequence>().AddTrack(storedData.data.trackNames[x]);
						}
					}
				}
				
				// The event lists are read in parallel by index, so eventTrack, eventTime and
				// eventDuration must be at least as long as eventName.
				for (int x=0; x < storedData.data.eventName.Count; x++)
				{
					try
					{
						GetComponent<Sequence>().ReloadEvent(storedData.data.eventTrack[x], storedData.data.eventName[x], System.TimeSpan.Parse(storedData.data.eventTime[x]), System.TimeSpan.Parse(storedData.data.eventDuration[x]));
					} 
						catch (System.NullReferenceException) 
					{
						Debug.LogWarning("Failed to load event "+storedData.data.eventName[x] +" in Sequence " + transform.name);
					}
				}
					
			}
		}
	}
}
