// Stand-in for PListManager (a plist reader script): reads an XML property list file.
// dict -> Hashtable, array -> ArrayList, string -> string, integer -> int (long if too big),
// real -> double, true/false -> bool, date -> DateTime (UTC), data -> byte[].
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Xml;

public static class PListManager
{
	// Fills plist with the root dict of the file; false if the file is missing, unreadable or not a plist dict.
	public static bool ParsePListFile(string xmlFile, ref Hashtable plist)
	{
		if (!File.Exists(xmlFile))
		{
			return false;
		}
		try
		{
			XmlDocument doc = new XmlDocument();
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.DtdProcessing = DtdProcessing.Ignore;
			settings.XmlResolver = null;
			using (XmlReader reader = XmlReader.Create(xmlFile, settings))
			{
				doc.Load(reader);
			}
			XmlElement root = doc.DocumentElement;
			if (root == null || root.Name != "plist")
			{
				return false;
			}
			XmlElement top = FirstElement(root);
			if (top == null || top.Name != "dict")
			{
				return false;
			}
			Hashtable dict = (Hashtable)ReadValue(top);
			foreach (DictionaryEntry entry in dict)
			{
				plist[entry.Key] = entry.Value;
			}
			return true;
		}
		catch (Exception e) when (e is XmlException || e is IOException || e is UnauthorizedAccessException || e is FormatException || e is OverflowException)
		{
			return false;
		}
	}

	static XmlElement FirstElement(XmlNode node)
	{
		foreach (XmlNode child in node.ChildNodes)
		{
			if (child is XmlElement)
			{
				return (XmlElement)child;
			}
		}
		return null;
	}

	static object ReadValue(XmlElement e)
	{
		switch (e.Name)
		{
		case "dict":
			Hashtable dict = new Hashtable();
			string key = null;
			foreach (XmlNode child in e.ChildNodes)
			{
				if (!(child is XmlElement))
				{
					continue;
				}
				if (child.Name == "key")
				{
					key = child.InnerText;
				}
				else
				{
					if (key == null)
					{
						throw new FormatException("plist dict value without a key");
					}
					dict[key] = ReadValue((XmlElement)child);
					key = null;
				}
			}
			return dict;
		case "array":
			ArrayList list = new ArrayList();
			foreach (XmlNode child in e.ChildNodes)
			{
				if (child is XmlElement)
				{
					list.Add(ReadValue((XmlElement)child));
				}
			}
			return list;
		case "string":
			return e.InnerText;
		case "integer":
			long l = long.Parse(e.InnerText.Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
			if (l >= int.MinValue && l <= int.MaxValue)
			{
				return (int)l;
			}
			return l;
		case "real":
			return double.Parse(e.InnerText.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
		case "true":
			return true;
		case "false":
			return false;
		case "date":
			return DateTime.Parse(e.InnerText.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
		case "data":
			return Convert.FromBase64String(e.InnerText);
		default:
			throw new FormatException("unknown plist element " + e.Name);
		}
	}
}
