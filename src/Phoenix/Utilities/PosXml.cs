using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Xml;

using Phoenix.Gameplay;
using UnityEngine;

namespace Phoenix.Utilities
{
	/// <summary>
	/// Reads and writes the game's XML: layout and data files under Resources, and save games.
	/// A parameter is an attribute of its element; numbers are written and read culture-invariant.
	/// Points, sizes, rects and colours are comma-separated lists ("x,y", "w,h", "x,y,w,h",
	/// "r,g,b[,a]" with components 0..1). An absent parameter, or a null element, gives the default.
	/// </summary>
	public static class PosXml
	{
		private const string TypeAttribute = "type";
		private const string ValueAttribute = "value";
		private const string KeyAttribute = "key";
		private const string NullType = "null";
		private const string IntType = "int";
		private const string FloatType = "float";
		private const string BoolType = "bool";
		private const string StringType = "string";
		private const string DictionaryType = "dictionary";
		private const string ListType = "list";
		private const string EntryName = "entry";
		private const string ItemName = "item";

		private static readonly string[] StyleStates = { "normal", "hover", "active", "focused", "onNormal", "onHover", "onActive", "onFocused" };

		/// <summary>
		/// Parses the text asset at the resource path; null when there is none.
		/// </summary>
		public static XmlDocument LoadXmlDocument(string resourcePath)
		{
			TextAsset textAsset = Resources.Load(resourcePath, typeof(TextAsset)) as TextAsset;
			if (textAsset == null)
			{
				return null;
			}
			
			MemoryStream stream = new MemoryStream(textAsset.bytes);
			XmlDocument doc = new XmlDocument();
			// No resolver, so no external entity or DTD is fetched while loading.
			doc.XmlResolver = null;
			doc.Load(stream);
			stream.Close();
			return doc;
		}

		/// <summary>
		/// The first child element of e with that name; null when there is none or e is null.
		/// </summary>
		public static XmlElement FindParameter(XmlElement e, string name)
		{
			if (e == null)
			{
				return null;
			}
			
			foreach (XmlNode node in e.ChildNodes)
			{
				XmlElement child = node as XmlElement;
				if (child != null && child.Name == name)
				{
					return child;
				}
			}
			return null;
		}

		public static string ReadParameter(XmlElement e, string name, string defaultValue = null)
		{
			if (e == null || !e.HasAttribute(name))
			{
				return defaultValue;
			}
			return e.GetAttribute(name);
		}

		public static int ReadInt(XmlElement e, string name, int defaultValue = 0)
		{
			string value = ReadParameter(e, name);
			if (value == null)
			{
				return defaultValue;
			}
			return ParseInt(value);
		}

		public static float ReadFloat(XmlElement e, string name, float defaultValue = 0f)
		{
			string value = ReadParameter(e, name);
			if (value == null)
			{
				return defaultValue;
			}
			return ParseFloat(value);
		}

		public static bool ReadBool(XmlElement e, string name, bool defaultValue = false)
		{
			string value = ReadParameter(e, name);
			if (value == null)
			{
				return defaultValue;
			}
			return bool.Parse(value.Trim());
		}

		/// <summary>
		/// "r,g,b" or "r,g,b,a", each 0..1; alpha defaults to 1.
		/// </summary>
		public static Color ReadColor(XmlElement e, string name, Color defaultValue)
		{
			string value = ReadParameter(e, name);
			if (value == null)
			{
				return defaultValue;
			}
			float[] c = ParseFloats(value, 3, 4);
			return new Color(c[0], c[1], c[2], c.Length > 3 ? c[3] : 1f);
		}

		/// <summary>
		/// "x,y".
		/// </summary>
		public static Vector2 ReadPoint(XmlElement e, string name, Vector2 defaultValue = default(Vector2))
		{
			string value = ReadParameter(e, name);
			if (value == null)
			{
				return defaultValue;
			}
			float[] p = ParseFloats(value, 2, 2);
			return new Vector2(p[0], p[1]);
		}

		/// <summary>
		/// The element's own text, "x,y,z".
		/// </summary>
		public static Vector3 Read3DPoint(XmlElement e)
		{
			float[] p = ParseFloats(e.InnerText, 3, 3);
			return new Vector3(p[0], p[1], p[2]);
		}

		/// <summary>
		/// "x,y,width,height".
		/// </summary>
		public static Rect ReadRect(XmlElement e, string name, Rect defaultValue)
		{
			string value = ReadParameter(e, name);
			if (value == null)
			{
				return defaultValue;
			}
			float[] r = ParseFloats(value, 4, 4);
			return new Rect(r[0], r[1], r[2], r[3]);
		}

		/// <summary>
		/// "width,height"; zero when absent.
		/// </summary>
		public static Vector2 ReadSize(XmlElement e, string name)
		{
			return ReadPoint(e, name, Vector2.zero);
		}

		/// <summary>
		/// The child element of e with that name describes the style: its attributes override a copy
		/// of defaultStyle. font (a Font resource), fontSize, fontStyle and alignment (enum names),
		/// wordWrap, clipping (enum name), padding, margin, border and overflow ("left,right,top,bottom"),
		/// fixedWidth, fixedHeight, and for each state (normal, hover, active, focused, onNormal,
		/// onHover, onActive, onFocused) &lt;state&gt;Background (a Texture2D resource) and
		/// &lt;state&gt;TextColor. Resource names are prefixed with resourcePath. Without the child
		/// element, defaultStyle itself is returned.
		/// </summary>
		public static GUIStyle ReadStyle(XmlElement e, string name, string resourcePath, GUIStyle defaultStyle)
		{
			XmlElement styleElement = FindParameter(e, name);
			if (styleElement == null)
			{
				return defaultStyle;
			}
			
			GUIStyle style = new GUIStyle(defaultStyle);
			string fontName = ReadParameter(styleElement, "font");
			if (fontName != null)
			{
				style.font = Resources.Load(resourcePath + fontName, typeof(Font)) as Font;
			}
			style.fontSize = ReadInt(styleElement, "fontSize", style.fontSize);
			style.fontStyle = ReadEnum(styleElement, "fontStyle", style.fontStyle);
			style.alignment = ReadEnum(styleElement, "alignment", style.alignment);
			style.wordWrap = ReadBool(styleElement, "wordWrap", style.wordWrap);
			style.clipping = ReadEnum(styleElement, "clipping", style.clipping);
			style.padding = ReadRectOffset(styleElement, "padding", style.padding);
			style.margin = ReadRectOffset(styleElement, "margin", style.margin);
			style.border = ReadRectOffset(styleElement, "border", style.border);
			style.overflow = ReadRectOffset(styleElement, "overflow", style.overflow);
			style.fixedWidth = ReadFloat(styleElement, "fixedWidth", style.fixedWidth);
			style.fixedHeight = ReadFloat(styleElement, "fixedHeight", style.fixedHeight);
			
			GUIStyleState[] states = { style.normal, style.hover, style.active, style.focused, style.onNormal, style.onHover, style.onActive, style.onFocused };
			for (int i = 0; i < states.Length; i++)
			{
				string background = ReadParameter(styleElement, StyleStates[i] + "Background");
				if (background != null)
				{
					states[i].background = Resources.Load(resourcePath + background, typeof(Texture2D)) as Texture2D;
				}
				states[i].textColor = ReadColor(styleElement, StyleStates[i] + "TextColor", states[i].textColor);
			}
			return style;
		}

		/// <summary>
		/// One entry per child element: its "key" attribute maps to its "value" attribute. A key
		/// given twice keeps the last value. (StringDictionary keys are case-insensitive.)
		/// </summary>
		public static StringDictionary ReadTranslationDictionary(XmlElement e)
		{
			StringDictionary dictionary = new StringDictionary();
			foreach (XmlNode node in e.ChildNodes)
			{
				XmlElement entry = node as XmlElement;
				if (entry == null)
				{
					continue;
				}
				
				string key = ReadParameter(entry, KeyAttribute);
				if (key != null)
				{
					dictionary[key] = ReadParameter(entry, ValueAttribute, string.Empty);
				}
			}
			return dictionary;
		}

		/// <summary>
		/// A null value writes nothing, so it reads back as the reader's default.
		/// </summary>
		public static void WriteParameter(XmlElement e, string name, string value)
		{
			if (value == null)
			{
				e.RemoveAttribute(name);
				return;
			}
			e.SetAttribute(name, value);
		}

		public static void WriteInt(XmlElement e, string name, int value)
		{
			e.SetAttribute(name, FormatInt(value));
		}

		public static void WriteFloat(XmlElement e, string name, float value)
		{
			e.SetAttribute(name, FormatFloat(value));
		}

		public static void WriteBool(XmlElement e, string name, bool value)
		{
			e.SetAttribute(name, FormatBool(value));
		}

		/// <summary>
		/// An int, float, bool or string becomes a parameter of e (so ReadInt, ReadFloat, ReadBool and
		/// ReadParameter read it back); null writes nothing. Anything else becomes a child element
		/// named name, tagged with its type: an IXmlSerializable (tagged with its full type name,
		/// serialized into that element), an InventoryItem, a dictionary with string or int keys
		/// (one "entry" element per pair, with a "key" attribute) or a list (one "item" element per
		/// value), whose values may be any of these again.
		/// </summary>
		public static void WriteObject(XmlElement e, string name, object value)
		{
			if (value == null)
			{
				return;
			}
			
			if (value is string)
			{
				WriteParameter(e, name, (string)value);
			}
			else if (value is int)
			{
				WriteInt(e, name, (int)value);
			}
			else if (value is float)
			{
				WriteFloat(e, name, (float)value);
			}
			else if (value is bool)
			{
				WriteBool(e, name, (bool)value);
			}
			else
			{
				XmlElement child = e.OwnerDocument.CreateElement(name);
				WriteValue(child, value);
				e.AppendChild(child);
			}
		}

		/// <summary>
		/// Reads back what WriteObject wrote under name. A dictionary, list or IXmlSerializable is
		/// filled into obj when obj is given, and created from the stored type otherwise (a nested
		/// dictionary or list takes the type its container declares). A parameter is converted to
		/// the type of obj (int, float, bool, else string). Returns obj when nothing was stored.
		/// </summary>
		public static object ReadObject(XmlElement e, string name, object obj)
		{
			XmlElement child = FindParameter(e, name);
			if (child != null)
			{
				return ReadValue(child, obj != null ? obj.GetType() : typeof(object), obj);
			}
			
			if (!e.HasAttribute(name))
			{
				return obj;
			}
			if (obj is int)
			{
				return ReadInt(e, name);
			}
			if (obj is float)
			{
				return ReadFloat(e, name);
			}
			if (obj is bool)
			{
				return ReadBool(e, name);
			}
			return ReadParameter(e, name);
		}

		private static void WriteValue(XmlElement e, object value)
		{
			if (value == null)
			{
				e.SetAttribute(TypeAttribute, NullType);
			}
			else if (value is string)
			{
				e.SetAttribute(TypeAttribute, StringType);
				e.SetAttribute(ValueAttribute, (string)value);
			}
			else if (value is int)
			{
				e.SetAttribute(TypeAttribute, IntType);
				WriteInt(e, ValueAttribute, (int)value);
			}
			else if (value is float)
			{
				e.SetAttribute(TypeAttribute, FloatType);
				WriteFloat(e, ValueAttribute, (float)value);
			}
			else if (value is bool)
			{
				e.SetAttribute(TypeAttribute, BoolType);
				WriteBool(e, ValueAttribute, (bool)value);
			}
			else if (value is InventoryItem)
			{
				InventoryItem item = (InventoryItem)value;
				e.SetAttribute(TypeAttribute, typeof(InventoryItem).FullName);
				WriteParameter(e, "name", item.Name);
				WriteParameter(e, "status", item.Status.ToString());
				WriteInt(e, "index", item.Index);
			}
			else if (value is IXmlSerializable)
			{
				e.SetAttribute(TypeAttribute, value.GetType().FullName);
				((IXmlSerializable)value).Serialize(e);
			}
			else if (value is IDictionary)
			{
				e.SetAttribute(TypeAttribute, DictionaryType);
				foreach (DictionaryEntry pair in (IDictionary)value)
				{
					XmlElement entry = e.OwnerDocument.CreateElement(EntryName);
					entry.SetAttribute(KeyAttribute, pair.Key is int ? FormatInt((int)pair.Key) : (string)pair.Key);
					WriteValue(entry, pair.Value);
					e.AppendChild(entry);
				}
			}
			else if (value is IList)
			{
				e.SetAttribute(TypeAttribute, ListType);
				foreach (object listValue in (IList)value)
				{
					XmlElement item = e.OwnerDocument.CreateElement(ItemName);
					WriteValue(item, listValue);
					e.AppendChild(item);
				}
			}
			else
			{
				throw new ArgumentException("Can't write a " + value.GetType().FullName + " to XML.");
			}
		}

		private static object ReadValue(XmlElement e, Type declaredType, object obj)
		{
			string type = e.GetAttribute(TypeAttribute);
			switch (type)
			{
			case NullType:
				return null;
			case StringType:
				return ReadParameter(e, ValueAttribute, string.Empty);
			case IntType:
				return ReadInt(e, ValueAttribute);
			case FloatType:
				return ReadFloat(e, ValueAttribute);
			case BoolType:
				return ReadBool(e, ValueAttribute);
			case DictionaryType:
				return ReadDictionary(e, obj != null ? obj : CreateCollection(declaredType, typeof(IDictionary<,>), typeof(Dictionary<,>), typeof(Dictionary<string, object>)));
			case ListType:
				return ReadList(e, obj != null ? obj : CreateCollection(declaredType, typeof(IList<>), typeof(List<>), typeof(List<object>)));
			}
			
			if (type == typeof(InventoryItem).FullName)
			{
				// Status and index are set as stored, so loading never draws from the item counter.
				InventoryItem item = new InventoryItem(ReadParameter(e, "name"));
				item.Status = (InventoryItemStatus)Enum.Parse(typeof(InventoryItemStatus), ReadParameter(e, "status"));
				item.Index = ReadInt(e, "index", -1);
				InventoryItem target = obj as InventoryItem;
				if (target == null)
				{
					return item;
				}
				InventoryItem.Restore(ref target, item);
				return target;
			}
			
			IXmlSerializable serializable = obj as IXmlSerializable;
			if (serializable == null)
			{
				Type storedType = PosTypes.Resolve(type);
				if (storedType == null)
				{
					throw new XmlException("Unknown type " + type + " in element " + e.Name + ".");
				}
				serializable = (IXmlSerializable)Activator.CreateInstance(storedType);
			}
			serializable.Deserialize(e);
			return serializable;
		}

		private static object ReadDictionary(XmlElement e, object obj)
		{
			Type[] types = GenericArguments(obj.GetType(), typeof(IDictionary<,>));
			Type keyType = types != null ? types[0] : typeof(string);
			Type valueType = types != null ? types[1] : typeof(object);
			IDictionary dictionary = (IDictionary)obj;
			
			foreach (XmlNode node in e.ChildNodes)
			{
				XmlElement entry = node as XmlElement;
				if (entry == null || entry.Name != EntryName)
				{
					continue;
				}
				
				string key = entry.GetAttribute(KeyAttribute);
				dictionary[keyType == typeof(int) ? (object)ParseInt(key) : key] = ReadValue(entry, valueType, null);
			}
			return obj;
		}

		private static object ReadList(XmlElement e, object obj)
		{
			Type[] types = GenericArguments(obj.GetType(), typeof(IList<>));
			Type valueType = types != null ? types[0] : typeof(object);
			IList list = (IList)obj;
			
			foreach (XmlNode node in e.ChildNodes)
			{
				XmlElement item = node as XmlElement;
				if (item != null && item.Name == ItemName)
				{
					list.Add(ReadValue(item, valueType, null));
				}
			}
			return obj;
		}

		/// <summary>
		/// A concrete declared type is made as it is; a declared generic interface (IDictionary&lt;K,V&gt;,
		/// IList&lt;T&gt;) is made as the matching Dictionary or List; anything else as fallback.
		/// </summary>
		private static object CreateCollection(Type declaredType, Type genericInterface, Type genericClass, Type fallback)
		{
			if (!declaredType.IsInterface && !declaredType.IsAbstract && declaredType != typeof(object))
			{
				return Activator.CreateInstance(declaredType);
			}
			
			Type[] types = GenericArguments(declaredType, genericInterface);
			if (types != null)
			{
				return Activator.CreateInstance(genericClass.MakeGenericType(types));
			}
			return Activator.CreateInstance(fallback);
		}

		private static Type[] GenericArguments(Type type, Type genericInterface)
		{
			if (type.IsGenericType && type.GetGenericTypeDefinition() == genericInterface)
			{
				return type.GetGenericArguments();
			}
			
			foreach (Type implemented in type.GetInterfaces())
			{
				if (implemented.IsGenericType && implemented.GetGenericTypeDefinition() == genericInterface)
				{
					return implemented.GetGenericArguments();
				}
			}
			return null;
		}

		private static T ReadEnum<T>(XmlElement e, string name, T defaultValue)
		{
			string value = ReadParameter(e, name);
			if (value == null)
			{
				return defaultValue;
			}
			return (T)Enum.Parse(typeof(T), value.Trim());
		}

		/// <summary>
		/// "left,right,top,bottom".
		/// </summary>
		private static RectOffset ReadRectOffset(XmlElement e, string name, RectOffset defaultValue)
		{
			string value = ReadParameter(e, name);
			if (value == null)
			{
				return defaultValue;
			}
			float[] o = ParseFloats(value, 4, 4);
			return new RectOffset((int)o[0], (int)o[1], (int)o[2], (int)o[3]);
		}

		private static float[] ParseFloats(string value, int minCount, int maxCount)
		{
			string[] parts = value.Split(',');
			if (parts.Length < minCount || parts.Length > maxCount)
			{
				throw new FormatException("Expected " + minCount + (maxCount != minCount ? " to " + maxCount : string.Empty) + " comma-separated numbers: \"" + value + "\".");
			}
			
			float[] numbers = new float[parts.Length];
			for (int i = 0; i < parts.Length; i++)
			{
				numbers[i] = ParseFloat(parts[i]);
			}
			return numbers;
		}

		private static int ParseInt(string value)
		{
			return int.Parse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		private static float ParseFloat(string value)
		{
			return float.Parse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		private static string FormatInt(int value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

		private static string FormatFloat(float value)
		{
			return value.ToString("R", CultureInfo.InvariantCulture);
		}

		private static string FormatBool(bool value)
		{
			return value ? "true" : "false";
		}
	}
}
