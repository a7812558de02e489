/*
 * Holds a set of dialogue conversations and reads and writes them as XML. Conversations owns a
 * list of Conversation objects, and each has a name, a Guid and an ordered list of
 * ConversationLine entries. Loading walks the root element's children down this chain, and saving
 * creates one element per conversation and per line. The list in memory is re-sorted by name after
 * every change. Saving orders conversations by Guid string. Loading a line fills absent values
 * with defaults and coerces its emotion to a name from EmotionEvent.emotionEnum.
 */
using UnityEngine;
using System.IO;
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using Phoenix.Utilities;

namespace Phoenix.Gameplay
{
	public class Conversations : IEnumerable<Conversation>
	{
		// ------------------------------------------------------------------
		protected List<Conversation> conv = new List<Conversation>();
		
		// ------------------------------------------------------------------
		public Conversations() { }
		
		// ------------------------------------------------------------------
		public Conversations(TextAsset asset)
		{
			XmlDocument doc = new XmlDocument();
			// A null XmlResolver stops the parser from fetching external DTDs or entities
			// referenced by the document.
			doc.XmlResolver = null;
			doc.Load(new MemoryStream(asset.bytes));
			Load(doc.DocumentElement);
		}

		// ------------------------------------------------------------------
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return conv.GetEnumerator(); }
		public IEnumerator<Conversation> GetEnumerator() { return conv.GetEnumerator(); }
		
		// ------------------------------------------------------------------
		public void Load(string path)
		{
			FileStream fs = new FileStream(path, FileMode.Open);
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(fs);
			fs.Close();
			
			// Load(XmlElement) only appends, so loading a second file adds its conversations to
			// those already held.
			Load(doc.DocumentElement);
		}
		
		// ------------------------------------------------------------------
		public XmlDocument Save()
		{
			XmlDocument doc = new XmlDocument();
			// The declaration names UTF-8, and the root element is called conversations.
			doc.AppendChild(doc.CreateProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\""));
			doc.AppendChild(doc.CreateElement("conversations"));
			Save(doc.DocumentElement);
			return doc;
		}
		
		// ------------------------------------------------------------------
		public void Save(string path)
		{
			// FileMode.Create overwrites any existing file at the path.
			FileStream fs = new FileStream(path, FileMode.Create);
			XmlDocument doc = Save();
			doc.Save(fs);
			fs.Close();
		}
		
		// ------------------------------------------------------------------
		public void Load(XmlElement e)
		{
			// Every child element counts as a conversation whatever its tag. Text and comment
			// nodes are skipped.
			foreach (XmlNode n in e.ChildNodes)
			{
				if (n is XmlElement)
				{
					Conversation c = new Conversation();
					c.Load((XmlElement)n);
					conv.Add(c);
				}
			}
			
			SortByName();
		}
		
		// ------------------------------------------------------------------
		public void Save(XmlElement e)
		{
			// Sorts a copy, so the name order of conv is untouched. Because the order depends only
			// on the Guids, renaming a conversation doesn't move it in the saved file.
			List<Conversation> sorted = new List<Conversation>(conv);
			sorted.Sort(delegate(Conversation x, Conversation y) { return x.Uuid.ToString().CompareTo(y.Uuid.ToString()); });
			foreach (Conversation c in sorted)
			{
				XmlElement ce = e.OwnerDocument.CreateElement("conversation");
				c.Save(ce);
				e.AppendChild(ce);
			}
		}

		// ------------------------------------------------------------------
		public Conversation Find(string name)
		{
			// Exact, case-sensitive match on the first conversation with that name. Returns null
			// if there is none.
			foreach (Conversation c in conv)
			{
				if (c.Name == name)
					return c;
			}

			return null;
		}
		
		// ------------------------------------------------------------------
		public string GenerateNewName(string template = null)
		{
			if (template == null)
				template = "New Conversation";
			
			string n = template;
			int tries = 0;
			// The scan restarts after every clash. Example: with "New Conversation" and "New
			// Conversation 1" present, the first pass hits the base name and tries "New
			// Conversation 1". The second pass hits that and tries "New Conversation 2", and the
			// third pass finds nothing, so that name is returned.
			while (true)
			{
				bool found = false;
				foreach (Conversation c in conv)
				{
					if (c.Name == n)
					{
						n = string.Format("{0} {1}", template, ++tries);
						found = true;
						break;
					}
				}
				
				if (!found)
					break;
			}
			
			return n;
		}
		
		// ------------------------------------------------------------------
		public Conversation Add(string name = null)
		{
			// A requested name is used as the template, so a name already taken comes back with a
			// numeric suffix.
			name = GenerateNewName(name);
			Conversation c = new Conversation();
			c.Name = name;
			conv.Add(c);
			SortByName();
			return c;
		}
		
		// ------------------------------------------------------------------
		public void Add(Conversation c)
		{
			// Unlike Add(string), this doesn't check that the name is unique.
			conv.Add(c);
			SortByName();
		}
		
		// ------------------------------------------------------------------
		public void Remove(Conversation c)
		{
			// Conversation doesn't override Equals, so this removes by reference. An item not in
			// the list is ignored.
			conv.Remove(c);
			SortByName();
		}
		
		// ------------------------------------------------------------------
		public void SortByName()
		{
			// x.Name.CompareTo is called directly, so every name must be non-null here. The string
			// comparison is culture-sensitive.
			conv.Sort(delegate(Conversation x, Conversation y) { return x.Name.CompareTo(y.Name); });
		}
	}
	
	
	public class Conversation
	{
		// ------------------------------------------------------------------
		public Conversation()
		{
			Lines = new List<ConversationLine>();
			Uuid = Guid.NewGuid();
		}

		// ------------------------------------------------------------------
		public string Name { get; set; }
		public Guid Uuid { get; set; }
		public IList<ConversationLine> Lines { get; protected set; }

		// ------------------------------------------------------------------
		public void Load(XmlElement e)
		{
			// GetAttribute returns an empty string for an absent attribute, so a missing uuid gets
			// a fresh Guid. A malformed one makes new Guid throw.
			string guid = e.GetAttribute("uuid");
			if (guid == null || guid == string.Empty)
			{
				Guid newGuid = Guid.NewGuid();
				guid = newGuid.ToString();
			}
			Uuid = new Guid(guid);
			Name = PosXml.ReadParameter(e, "name");
			
			foreach (XmlNode n in e.ChildNodes)
			{
				XmlElement line = n as XmlElement;
				// Only child elements named line are read, and they are appended to any lines
				// already present.
				if (line != null && line.LocalName == "line")
					Lines.Add(new ConversationLine(line));
			}
		}
		
		// ------------------------------------------------------------------
		public ConversationLine AddLine()
		{
			ConversationLine line = new ConversationLine();
			Lines.Add(line);
			return line;
		}
		
		// ------------------------------------------------------------------
		public void Save(XmlElement e)
		{
			// An empty Guid is replaced before writing, so every saved conversation carries a
			// distinct uuid.
			if (Uuid == Guid.Empty)
				Uuid = Guid.NewGuid();
				
			e.SetAttribute("uuid", Uuid.ToString());
			PosXml.WriteParameter(e, "name", Name);

			foreach (ConversationLine line in Lines)
			{
				XmlElement lineElement = e.OwnerDocument.CreateElement("line");
				line.Save(lineElement);
				e.AppendChild(lineElement);
			}
		}
	}
	
	
	public class ConversationLine
	{
		// ------------------------------------------------------------------
		public Guid Uuid;
		public string LineID;
		public string Character;
		public string Emotion;
		public float LipsyncWeight;
		public string Text;
		public string Tags;
		public string Comment;
		public string StageDirection;

		// ------------------------------------------------------------------
		public ConversationLine()
		{
			// Defaults for a new line: a fresh Guid, empty strings and full lipsync weight.
			Uuid = Guid.NewGuid();
			LineID = string.Empty;
			Character = string.Empty;
			Emotion = string.Empty;
			LipsyncWeight = 1.0f;
			Text = string.Empty;
			Tags = string.Empty;
			Comment = string.Empty;
			StageDirection = string.Empty;
		}

		// ------------------------------------------------------------------
		public ConversationLine(XmlElement e)
		{
			// Load assigns every field, including a fresh Guid when uuid is absent, so no defaults
			// are set first.
			Load(e);
		}

		// ------------------------------------------------------------------
		public void Load(XmlElement e)
		{
			string guid = e.GetAttribute("uuid");
			if (guid == null || guid == string.Empty)
			{
				guid = Guid.NewGuid().ToString();
			}
			Uuid = new Guid(guid);
			LineID = PosXml.ReadParameter(e, "lineID", string.Empty);
			Character = PosXml.ReadParameter(e, "character", string.Empty);
			Emotion = PosXml.ReadParameter(e, "emotion", string.Empty);
			LipsyncWeight = PosXml.ReadFloat(e, "lipsyncweight", 1.0f);
			Text = PosXml.ReadParameter(e, "text", string.Empty);
			Tags = PosXml.ReadParameter(e, "tags", string.Empty);
			Comment = PosXml.ReadParameter(e, "comment", string.Empty);
			StageDirection = PosXml.ReadParameter(e, "stageDirection", string.Empty);

			// An empty emotion becomes the Neutral member name.
			if (Emotion == null || Emotion == string.Empty)
			{
				Emotion = Enum.GetName(typeof(EmotionEvent.emotionEnum), EmotionEvent.emotionEnum.Neutral);
			}
			else
			{
				// Enum.Parse is case-sensitive here. A value that parses is left exactly as
				// written.
				try
				{
					// will throw exception if emotion string doesn't match and enum
					System.Enum.Parse(typeof(EmotionEvent.emotionEnum), Emotion);		
				}
				catch
				{
					bool found = false;
					// The fallback keeps the last member name found as a case-insensitive
					// substring of the stored text. For example, text holding a member name plus
					// other words becomes that exact member name. If several names match, the last
					// one in GetNames order wins, and if none match the emotion becomes Neutral.
					foreach (string emotionString in System.Enum.GetNames(typeof(EmotionEvent.emotionEnum)))
					{
						if (Emotion.ToLower().Contains(emotionString.ToLower()))
						{
							Emotion = emotionString;
							found = true;					
						}
					}
					
					if (!found)
					{
						Emotion = Enum.GetName(typeof(EmotionEvent.emotionEnum), EmotionEvent.emotionEnum.Neutral);
					}
				}
			}
		}
		
		// ------------------------------------------------------------------
		public void Save(XmlElement e)
		{
			e.SetAttribute("uuid", Uuid.ToString());
			
			// These three fields are trimmed and stored back, so saving changes the object, and
			// values that are only whitespace are left out.
			if (LineID != null)
			{
				LineID = LineID.Trim();
				
				if (LineID.Length > 0)
					PosXml.WriteParameter(e, "lineID", LineID);
			}

			if (Character != null)
			{
				Character = Character.Trim();
				
				if (Character.Length > 0)
					PosXml.WriteParameter(e, "character", Character);
			}

			if (Emotion != null)
			{
				Emotion = Emotion.Trim();
				
				if (Emotion.Length > 0)
					PosXml.WriteParameter(e, "emotion", Emotion);
			}
			
			// The weight is always written, even at its 1.0 default.
			PosXml.WriteFloat(e, "lipsyncweight", LipsyncWeight);

			// Unlike the fields above, these are written untrimmed and only when non-empty.
			if (Text != null && Text.Length > 0)
				PosXml.WriteParameter(e, "text", Text);

			if (Tags != null && Tags.Length > 0)
				PosXml.WriteParameter(e, "tags", Tags);

			if (Comment != null && Comment.Length > 0)
				PosXml.WriteParameter(e, "comment", Comment);

			if (StageDirection != null && StageDirection.Length > 0)
				PosXml.WriteParameter(e, "stageDirection", StageDirection);
		}
	}
}
