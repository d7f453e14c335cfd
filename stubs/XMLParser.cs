// Stand-in for the XMLParser script: parses with System.Xml and walks paths such as "ROOT>0>table>2>@wave".
using System.Collections.Generic;
using System.Xml;

public class XMLParser
{
	public XMLNode Parse(string content)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(content);
		return new XMLNode(doc);
	}
}

public class XMLNode
{
	readonly XmlNode _node;
	internal XMLNode(XmlNode node) { _node = node; }

	/// <summary>Steps alternate: an element name gives the list of such children, an index picks one, "@name" reads an attribute.</summary>
	object Walk(string path)
	{
		object current = _node;
		foreach (string step in path.Split('>'))
		{
			int index;
			if (current is List<XmlElement> && int.TryParse(step, out index))
			{
				List<XmlElement> list = (List<XmlElement>)current;
				current = index < list.Count ? list[index] : null;
			}
			else if (current is XmlNode && step.StartsWith("@"))
			{
				XmlAttribute a = ((XmlNode)current).Attributes[step.Substring(1)];
				current = a == null ? null : a.Value;
			}
			else if (current is XmlNode)
			{
				List<XmlElement> list = new List<XmlElement>();
				foreach (XmlNode child in ((XmlNode)current).ChildNodes)
					if (child is XmlElement && child.Name == step) list.Add((XmlElement)child);
				current = list;
			}
			else return null;
		}
		return current;
	}

	public XMLNodeList GetNodeList(string path) { return new XMLNodeList(Walk(path) as List<XmlElement> ?? new List<XmlElement>()); }
	public string GetValue(string path) { return Walk(path) as string; }
}

public class XMLNodeList
{
	readonly List<XmlElement> _items;
	internal XMLNodeList(List<XmlElement> items) { _items = items; }
	public int Count { get { return _items.Count; } }
}
