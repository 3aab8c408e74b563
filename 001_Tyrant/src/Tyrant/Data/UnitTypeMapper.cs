/*
 * Builds UnitType models from XML: the document overload sends each unit_type child of the root
 * element to the element overload, which reads the id, name and image child values.
 */
using System.Collections.Generic;
using UnityEngine;
using Tyrant.Utils;
using System.Xml;
using Tyrant.Utils;

namespace Tyrant.Data
{
    public class UnitTypeMapper : IDataMapper
    {
        public List<GameModel> Map(XmlDocument doc)
        {
            var list = new List<GameModel>();
            foreach (XmlNode node in doc.DocumentElement.SelectNodes("unit_type"))
            {
                // The document and its root element must be non-null here.
                list.Add(this.Map(node as XmlElement) as UnitType);
            }
            return list;
        }

        public GameModel Map(XmlElement element)
        {
            var result = new UnitType
            {
                ID = element.NodeToInt("id"),
                Name = element.NodeToString("name"),
                Image = element.NodeToString("image"),
            };
            return result;
        }
    }
}
