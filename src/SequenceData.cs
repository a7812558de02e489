using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;

/// <summary>
/// The stored timing of a sequence, read by GetData from Resources/SequenceData/&lt;sequence
/// name&gt;StoredData.xml. The event lists are indexed in step: entry x of eventTrack, eventTime
/// and eventDuration belongs to the event object named eventName[x]. Times are TimeSpan text,
/// for example "00:00:02.5000000".
/// </summary>
public class SequenceData
{
	public StoredSequence data = new StoredSequence();

	public class StoredSequence
	{
		public string sequenceLength = "00:00:00";
		public int numOfTracks;
		public List<string> trackNames = new List<string>();
		public List<string> eventName = new List<string>();
		public List<int> eventTrack = new List<int>();
		public List<string> eventTime = new List<string>();
		public List<string> eventDuration = new List<string>();
	}

	/// <summary>
	/// Reads the XML text written for a SequenceData (root element SequenceData holding data).
	/// </summary>
	public static object DeserializeObject(string xmlText)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(SequenceData));
		using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(xmlText)))
		{
			return serializer.Deserialize(stream);
		}
	}
}
