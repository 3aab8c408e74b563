/*
 * Builds CardSet models from XML: the document overload sends each cardSet child of the root
 * element to the element overload, which reads the id, name, picture and visible child values,
 * with picture going into Icon.
 */
using System.Collections.Generic;
using UnityEngine;
using Tyrant.Utils;
using System.Xml;
using Tyrant.Utils;

namespace Tyrant.Data
{
    public class CardSetMapper: IDataMapper
    {
        public List<GameModel> Map(XmlDocument doc)
        {
            var list = new List<GameModel>();
            foreach (XmlNode node in doc.DocumentElement.SelectNodes("cardSet"))
            {
                // The document and its root element must be non-null here.
                list.Add(this.Map(node as XmlElement) as CardSet);
            }
            return list;
        }

        public GameModel Map(XmlElement element)
        {
            var result = new CardSet
            {
                ID = element.NodeToInt("id"),
                Name = element.NodeToString("name"),
                Icon = element.NodeToString("picture"),
                Visible = element.NodeToBool("visible")
            };
            return result;
        }
    }
}
