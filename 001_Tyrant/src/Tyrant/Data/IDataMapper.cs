/*
 * Maps an XML document to a list of game models, or one element to one model.
 */
using UnityEngine;
using Tyrant.Data;
using System.Xml;
using System.Collections.Generic;

namespace Tyrant.Data {
	public interface IDataMapper
	{
		List<GameModel> Map(XmlDocument doc);

		GameModel Map(XmlElement element);
	}
}
