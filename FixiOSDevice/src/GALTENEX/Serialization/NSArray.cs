/*
 * A property-list array: a list of plist values (see NSPropertyList) that can be written out
 * as a plist document.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace GALTENEX.Serialization
{
	public class NSArray : List<object>
	{
		public XmlDocument SaveAsPList()
		{
			return new NSPropertyList(this).ToXml();
		}
	}
}
