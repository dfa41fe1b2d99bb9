/*
 * A property list in its XML form: reads a plist document into NSDictionary, NSArray, string,
 * long, double, bool, DateTime and byte[] values, and writes such values back as a plist
 * document. NSDictionary and NSArray load and save through it.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace GALTENEX.Serialization
{
	/// <summary>
	/// Holds one plist value. The static readers build it from XML, and every save builds a fresh
	/// XmlDocument through ToXml.
	/// </summary>
	public class NSPropertyList
	{
		private object contentObject;

		public NSPropertyList(object content)
		{
			contentObject = content;
		}

		public object ContentObject
		{
			get { return contentObject; }
		}

		public static NSPropertyList FromFile(string fileName)
		{
			using (FileStream stream = File.OpenRead(fileName))
			{
				return FromStream(stream);
			}
		}

		public static NSPropertyList FromStream(Stream stream)
		{
			XmlDocument doc = NewDocument();
			doc.Load(stream);
			return FromDocument(doc);
		}

		public static NSPropertyList FromXml(string xml)
		{
			XmlDocument doc = NewDocument();
			doc.LoadXml(xml);
			return FromDocument(doc);
		}

		private static XmlDocument NewDocument()
		{
			XmlDocument doc = new XmlDocument();
			// 不去网上取 plist 的 DTD
			doc.XmlResolver = null;
			return doc;
		}

		/// <summary>
		/// Only the first element child of plist becomes the content and later siblings are
		/// ignored. A plist with none gives null content, which writing turns into an empty string
		/// element.
		/// </summary>
		private static NSPropertyList FromDocument(XmlDocument doc)
		{
			XmlElement root = doc.DocumentElement;
			if (root == null || root.Name != "plist")
			{
				throw new FormatException("not a plist document");
			}
			foreach (XmlNode child in root.ChildNodes)
			{
				XmlElement node = child as XmlElement;
				if (node != null)
				{
					return new NSPropertyList(NodeToObject(node));
				}
			}
			return new NSPropertyList(null);
		}

		public void Save(string fileName)
		{
			using (FileStream stream = File.Create(fileName))
			{
				Save(stream);
			}
		}

		public void Save(Stream stream)
		{
			Save(stream, true);
		}

		/// <summary>
		/// UTF8Encoding(false) writes no byte order mark, so GetXmlBytes and SaveToXml(bool) start
		/// directly with the XML declaration.
		/// </summary>
		private void Save(Stream stream, bool indent)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = indent;
			settings.IndentChars = "\t";
			settings.Encoding = new UTF8Encoding(false);
			using (XmlWriter writer = XmlWriter.Create(stream, settings))
			{
				ToXml().Save(writer);
			}
		}

		public byte[] GetXmlBytes()
		{
			using (MemoryStream stream = new MemoryStream())
			{
				Save(stream);
				return stream.ToArray();
			}
		}

		public string SaveToXml(bool indent)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				Save(stream, indent);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		public string SaveToXml()
		{
			return SaveToXml(true);
		}

		/// <summary>
		/// Clears whatever the given document held. It then writes the declaration, the Apple plist
		/// doctype and a version 1.0 plist root before the content, so the result reads back
		/// through FromDocument.
		/// </summary>
		public void SaveToXml(XmlDocument doc)
		{
			doc.RemoveAll();
			doc.XmlResolver = null;
			doc.AppendChild(doc.CreateXmlDeclaration("1.0", "UTF-8", null));
			doc.AppendChild(doc.CreateDocumentType("plist", "-//Apple//DTD PLIST 1.0//EN", "http://www.apple.com/DTDs/PropertyList-1.0.dtd", null));
			XmlElement root = doc.CreateElement("plist");
			root.SetAttribute("version", "1.0");
			doc.AppendChild(root);
			ObjectToNode(root, contentObject);
		}

		public XmlDocument ToXml()
		{
			XmlDocument doc = new XmlDocument();
			SaveToXml(doc);
			return doc;
		}

		public override string ToString()
		{
			return SaveToXml();
		}

		/// <summary>
		/// Maps one element to a .NET value, recursing for arrays and, through the NSDictionary
		/// constructor, for dicts. An integer comes back as long even if an int was written, or as
		/// ulong above long's range, such as 18446744073709551615. Dates are read as UTC, and any
		/// other element name throws FormatException.
		/// </summary>
		public static object NodeToObject(XmlElement node)
		{
			string text = node.InnerText;
			switch (node.Name)
			{
				case "dict":
					return new NSDictionary(node);
				case "array":
					NSArray array = new NSArray();
					foreach (XmlNode child in node.ChildNodes)
					{
						XmlElement e = child as XmlElement;
						if (e != null)
						{
							array.Add(NodeToObject(e));
						}
					}
					return array;
				case "string":
				case "key":
					return text;
				case "integer":
					long l;
					if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
					{
						return l;
					}
					return ulong.Parse(text, CultureInfo.InvariantCulture);
				case "real":
					return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
				case "true":
					return true;
				case "false":
					return false;
				case "date":
					return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
				case "data":
					return Convert.FromBase64String(text.Trim());
				default:
					throw new FormatException("unknown plist element " + node.Name);
			}
		}

		/// <summary>
		/// The order of the tests matters because NSDictionary, string and byte[] also implement
		/// IEnumerable. Without their earlier branches, a byte[] would become an array of integer
		/// elements and a dictionary an array of KeyValuePair items, which throws. A null value
		/// becomes an empty string element.
		/// </summary>
		public static void ObjectToNode(XmlElement parent, object value)
		{
			XmlDocument doc = parent.OwnerDocument;
			XmlElement node;
			if (value is NSDictionary)
			{
				node = doc.CreateElement("dict");
				((NSDictionary)value).SaveToXml(node);
			}
			else if (value is string || value == null)
			{
				node = doc.CreateElement("string");
				node.InnerText = (string)value ?? string.Empty;
			}
			else if (value is bool)
			{
				node = doc.CreateElement((bool)value ? "true" : "false");
			}
			else if (value is byte[])
			{
				node = doc.CreateElement("data");
				node.InnerText = Convert.ToBase64String((byte[])value);
			}
			else if (value is DateTime)
			{
				node = doc.CreateElement("date");
				// Written as UTC to whole seconds, so fractional seconds are lost on a round trip.
				// ToUniversalTime treats an Unspecified DateTime as local.
				node.InnerText = ((DateTime)value).ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
			}
			else if (value is float || value is double || value is decimal)
			{
				node = doc.CreateElement("real");
				// The R format keeps enough digits for the double to parse back to the same value;
				// float and decimal pass through double first.
				node.InnerText = Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture);
			}
			else if (value is int || value is long || value is uint || value is ulong || value is short || value is ushort || value is byte || value is sbyte)
			{
				node = doc.CreateElement("integer");
				node.InnerText = Convert.ToString(value, CultureInfo.InvariantCulture);
			}
			else if (value is IEnumerable)
			{
				node = doc.CreateElement("array");
				foreach (object item in (IEnumerable)value)
				{
					ObjectToNode(node, item);
				}
			}
			else
			{
				throw new ArgumentException("cannot write " + value.GetType() + " to a plist");
			}
			parent.AppendChild(node);
		}
	}
}
