/*
 * Writes an object into an XML element and reads it back from one.
 */
using System.Xml;

namespace Phoenix.Utilities
{
	public interface IXmlSerializable
	{
		void Serialize(XmlElement e);
		void Deserialize(XmlElement e);
	}
}
