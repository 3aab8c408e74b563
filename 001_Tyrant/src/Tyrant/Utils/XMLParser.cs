using System.Xml;

namespace Tyrant.Utils
{
	public static class XMLParser
	{
		/// <summary>
		/// Null for empty or malformed text, which the mappers read as "no data".
		/// </summary>
		public static XmlDocument ToXmlDoc(string xml)
		{
			if (string.IsNullOrEmpty(xml))
			{
				return null;
			}
			var doc = new XmlDocument();
			try
			{
				doc.LoadXml(xml);
			}
			catch (XmlException)
			{
				return null;
			}
			return doc;
		}
	}
}
