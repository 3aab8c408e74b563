/*
 * Builds NewsUpdate models from XML: the document overload sends each update child of the root
 * element to the element overload, which reads the id, date, title, Picture and text child values.
 */
using System.Collections.Generic;
using UnityEngine;
using Tyrant.Utils;
using System.Xml;
using Tyrant.Utils;

namespace Tyrant.Data
{
    public class NewsUpdateMapper: IDataMapper
    {
        public List<GameModel> Map(XmlDocument doc)
        {
            var list = new List<GameModel>();
            foreach (XmlNode node in doc.DocumentElement.SelectNodes("update"))
            {
                list.Add(this.Map(node as XmlElement) as NewsUpdate);
            }
            return list;
        }

        public GameModel Map(XmlElement element)
        {
            // Picture is read from a child named with a capital P, while the other child names are
            // lowercase.
            var result = new NewsUpdate
            {
                ID = element.NodeToInt("id"),
				Date = element.NodeToString("date"),
				Title = element.NodeToString("title"),
				Picture = element.NodeToString("Picture"),
				Text = element.NodeToString("text"),
            };
            return result;
        }
    }
}
