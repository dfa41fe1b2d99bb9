/*
 * Holds a plist dict as a string-keyed dictionary of plist values. NSPropertyList builds one from
 * each dict element through LoadFromXml. Writing goes back through NSPropertyList, which calls
 * SaveToXml(XmlElement) for every dictionary it meets, nested ones included. The typed TryGetValue
 * overloads resolve a slash-separated key path through TryFindValue, convert the hit and return
 * the caller's default when the path does not resolve.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;

namespace GALTENEX.Serialization
{
	public class NSDictionary : Dictionary<string, object>
	{
		public NSDictionary()
		{
		}

		/// <summary>
		/// Unlike NSPropertyList.FromXml, this never throws on a wrong root. A document whose root
		/// is not plist, or whose plist has no dict child, leaves the dictionary empty, and only
		/// the first dict child is read.
		/// </summary>
		public NSDictionary(XmlDocument doc)
		{
			XmlElement root = doc.DocumentElement;
			if (root != null && root.Name == "plist")
			{
                foreach (XmlNode child in root.ChildNodes)
                {
                    XmlElement node = child as XmlElement;
                    if (node != null && node.Name == "dict")
                    {
                        LoadFromXml(node);
                        break;
                    }
                }
			}
		}

		public NSDictionary(XmlElement node)
		{
			LoadFromXml(node);
		}

		/// <summary>
		/// The cast assumes the top-level value is a dict. An array or string at the top throws
		/// InvalidCastException, and a plist with no element child yields null.
		/// </summary>
		public static NSDictionary FromFile(string fileName)
		{
			return (NSDictionary)NSPropertyList.FromFile(fileName).ContentObject;
		}

		public static NSDictionary FromStream(Stream stream)
		{
			return (NSDictionary)NSPropertyList.FromStream(stream).ContentObject;
		}

		public static NSDictionary FromXml(string xml)
		{
			return (NSDictionary)NSPropertyList.FromXml(xml).ContentObject;
		}

		public void Save(string fileName)
		{
			new NSPropertyList(this).Save(fileName);
		}

		public void Save(Stream stream)
		{
			new NSPropertyList(this).Save(stream);
		}

		public byte[] GetXmlBytes()
		{
			return new NSPropertyList(this).GetXmlBytes();
		}

		public string SaveToXml(bool indent)
		{
			return new NSPropertyList(this).SaveToXml(indent);
		}

		public string SaveToXml()
		{
			return new NSPropertyList(this).SaveToXml();
		}

		public XmlDocument ToXml()
		{
			return new NSPropertyList(this).ToXml();
		}

		public override string ToString()
		{
			return new NSPropertyList(this).ToString();
		}

		/// <summary>
		/// Element children are paired by position, skipping text and comments: even positions are
		/// keys, odd positions values. A non-key element where a key belongs puts the next value
		/// under the empty key. A repeated key keeps its first value: key a, string x, key a,
		/// string y gives a = x.
		/// </summary>
		private void LoadFromXml(XmlElement node)
		{
			int count = 0;
			string key = string.Empty;
            foreach (XmlNode child in node.ChildNodes)
            {
                XmlElement e = child as XmlElement;
                if (e != null)
                {
                    if (count % 2 == 0)
                    {
                        if (e.Name == "key")
                        {
                            key = e.InnerText;
                        }
                        else
                        {
                            key = string.Empty;
                        }
                    }
                    else
                    {
                        object val = NSPropertyList.NodeToObject(e);
                        if (!ContainsKey(key))
                        {
                            Add(key, val);
                        }
                    }
                    count++;
                }
            }			
        }

		/// <summary>
		/// Writes key/value pairs into an existing dict element. ObjectToNode creates that element
		/// and calls this for each NSDictionary, so nested dictionaries recurse through the two
		/// methods.
		/// </summary>
		public void SaveToXml(XmlElement node)
		{
			foreach (KeyValuePair<string, object> item in this)
            {
                XmlElement key = node.OwnerDocument.CreateElement("key");
                key.InnerText = item.Key.ToString();
                node.AppendChild(key);
                NSPropertyList.ObjectToNode(node, item.Value);
            }			
        }

		public void SaveToXml(XmlDocument doc)
		{
			new NSPropertyList(this).SaveToXml(doc);
		}

		/// <summary>
		/// A null string is stored as empty, so it is later written as an empty string element; a
		/// duplicate key still throws as Dictionary.Add does.
		/// </summary>
		public void Add(string key, string value)
		{
			base.Add(key, value == null ? string.Empty : value);
		}

		/// <summary>
		/// Looks up one key with no path splitting; a non-string value throws InvalidCastException
		/// instead of returning null.
		/// </summary>
		public string TryGetString(string key)
		{
			object val;
			if (TryGetValue(key, out val))
			{
				return (string)val;
			}
			return null;
		}

		/// <summary>
		/// A key without a slash is a plain lookup. For "a/b", the lookup walks this["a"] as a
		/// dictionary and returns its "b".
		/// </summary>
		public bool TryFindValue(string keyPath, out object value)
		{
			if (keyPath == null)
			{
				throw new ArgumentNullException("Key");
			}
			string[] keys = keyPath.Split('/');
			if (keys.Length <= 1)
			{
				return TryGetValue(keyPath, out value);
			}
			return TryFindValue(out value, keys);
		}

		/// <summary>
		/// Every key but the last must name an NSDictionary. For a/b/c where a maps to a string,
		/// dic becomes null at i = 0 and the result is false. A dictionary as the last value ends
		/// the loop with true, and an empty key list returns false.
		/// </summary>
		public bool TryFindValue(out object value, params string[] keys)
		{
			value = null;

			bool bRet = false;
            NSDictionary dic = this;
            for (int i = 0; i < keys.Length; i++)
            {
                string key = keys[i];
                bRet = dic.TryGetValue(key, out value);
                if (bRet)
                {
                    dic = value as NSDictionary;
                    if (dic != null)
                        continue;
                    bRet = i >= keys.Length - 1;
                    break;
                }
                return false;
            }
			return bRet;
		}

		public object TryGetValue(string keyPath, object defValue)
		{
			object val;
			if (TryFindValue(keyPath, out val))
			{
				return val;
			}
			return defValue;
		}

		public NSDictionary TryGetValue(string keyPath, NSDictionary defValue)
		{
			object val;
			if (TryFindValue(keyPath, out val))
			{
				return (NSDictionary)val;
			}
			return defValue;
		}

        public NSArray TryGetValue(string keyPath, NSArray defValue)
        {
            object val;
            if (TryFindValue(keyPath, out val))
            {
                return (NSArray)val;
            }
            return defValue;
        }

		public bool TryGetValue(string keyPath, bool defValue)
		{
			object val;
			if (TryFindValue(keyPath, out val))
			{
				return Convert.ToBoolean(val);
			}
			return defValue;
		}

		/// <summary>
		/// Plist integers are read as long, so a stored 3000000000 makes Convert.ToInt32 throw
		/// OverflowException instead of returning the default.
		/// </summary>
		public int TryGetValue(string keyPath, int defValue)
		{
			object val;
			if (TryFindValue(keyPath, out val))
			{
				return Convert.ToInt32(val);
			}
			return defValue;
		}

		public string TryGetValue(string keyPath, string defValue)
		{
			object val;
			if (TryFindValue(keyPath, out val))
			{
				return Convert.ToString(val);
			}
			return defValue;
		}

		public long TryGetValue(string keyPath, long defValue)
		{
			object val;
			if (TryFindValue(keyPath, out val))
			{
				return Convert.ToInt64(val);
			}
			return defValue;
		}

		public double TryGetValue(string keyPath, double defValue)
		{
			object val;
			if (TryFindValue(keyPath, out val))
			{
				return Convert.ToDouble(val);
			}
			return defValue;
		}

		public DateTime TryGetValue(string keyPath, DateTime defValue)
		{
			object val;
			if (TryFindValue(keyPath, out val))
			{
				return Convert.ToDateTime(val);
			}
			return defValue;
		}

		public byte[] TryGetValue(string keyPath, byte[] defValue)
		{
			object val;
			if (TryFindValue(keyPath, out val))
			{
				return (byte[])val;
			}
			return defValue;
		}

		public static void TrySetValue(NSDictionary dic, string key, object value)
		{
			if (dic.ContainsKey(key))
			{
				dic[key] = value;
			}
			else
			{
				dic.Add(key, value);
			}
		}

		/// <summary>
		/// Null or empty leaves the dictionary untouched, so any existing value for the key stays.
		/// </summary>
		public static void TrySetNotNullString(NSDictionary dic, string key, string value)
		{
			if (!string.IsNullOrEmpty(value))
			{
				TrySetValue(dic, key, value);
			}
		}

		/// <summary>
		/// Always leaves the key present, holding an empty string when the value is null or empty.
		/// </summary>
		public static void TrySetString(NSDictionary dic, string key, string value)
		{
			if (!string.IsNullOrEmpty(value))
			{
				TrySetValue(dic, key, value);
			}
			else
			{
				TrySetValue(dic, key, string.Empty);
			}
		}

		/// <summary>
		/// Unlike the instance TryGetString, a missing key or a null dictionary gives string.Empty,
		/// not null.
		/// </summary>
		public static string TryGetString(NSDictionary dic, string key)
		{
			if (dic != null)
			{
				object val;
				if (dic.TryGetValue(key, out val))
				{
					return (string)val;
				}
			}
			return string.Empty;
		}


		/// <summary>
		/// -1 means missing key or null dictionary, so a stored -1 cannot be told apart from
		/// absence.
		/// </summary>
		public static long TryGetDateLong(NSDictionary dic, string key)
		{
			if (dic != null)
			{
				object val;
				if (dic.TryGetValue(key, out val))
				{
					return Convert.ToInt64(val);
				}
			}
			return -1;
		}

		public static int TryGetInt(NSDictionary dic, string key)
		{
			if (dic != null)
			{
				object val;
				if (dic.TryGetValue(key, out val))
				{
					return Convert.ToInt32(val);
				}
			}
			return -1;
		}
	}
}
