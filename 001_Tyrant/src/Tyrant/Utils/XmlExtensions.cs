using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace Tyrant.Utils
{
	/// <summary>
	/// Readers for the static data XML. "Node" methods read a named child element of the node,
	/// "Own" methods read the node itself (which may be null) or its attributes.
	/// </summary>
	public static class XmlExtensions
	{
		public static string NodeToString(this XmlNode node, string childName)
		{
			XmlElement child = node == null ? null : node[childName];
			return child == null ? string.Empty : child.InnerText.Trim();
		}

		public static int NodeToInt(this XmlNode node, string childName)
		{
			return node == null ? 0 : node[childName].OwnNodeToInt(0);
		}

		public static bool NodeToBool(this XmlNode node, string childName)
		{
			return ParseBool(node.NodeToString(childName));
		}

		/// <summary>
		/// The direct child elements with that name, in document order; empty for a null node.
		/// </summary>
		public static List<XmlElement> SelectAllNodes(this XmlNode node, string name)
		{
			var result = new List<XmlElement>();
			if (node != null)
			{
				foreach (XmlNode child in node.ChildNodes)
				{
					if (child is XmlElement && child.Name == name)
					{
						result.Add((XmlElement)child);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// string.Empty when the node or the attribute is missing.
		/// </summary>
		public static string OwnAttributeToString(this XmlNode node, string attrName)
		{
			XmlAttribute attr = (node == null || node.Attributes == null) ? null : node.Attributes[attrName];
			return attr == null ? string.Empty : attr.Value;
		}

		public static string OwnNodeToString(this XmlNode node, string defaultValue)
		{
			if (node == null)
			{
				return defaultValue;
			}
			string text = node.InnerText.Trim();
			return text.Length == 0 ? defaultValue : text;
		}

		/// <summary>
		/// A decimal text is truncated ("2.7" gives 2); unreadable text gives the default.
		/// </summary>
		public static int OwnNodeToInt(this XmlNode node, int defaultValue)
		{
			return ParseInt(node.OwnNodeToString(null), defaultValue);
		}

		public static int ParseInt(string text, int defaultValue)
		{
			double d;
			if (text != null && double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
			{
				return (int)d;
			}
			return defaultValue;
		}

		static bool ParseBool(string text)
		{
			text = text == null ? string.Empty : text.Trim().ToLowerInvariant();
			return text == "true" || text == "yes" || ParseInt(text, 0) > 0;
		}
	}
}
