using System.Collections.Generic;
using System.Xml;
using Tyrant.Utils;

// Cards file: <card_level> with children level, rarity, salvage, sp_cost, item_id, item_count.

namespace Tyrant.Data
{
	/// <summary>
	/// Reads what raising a card of one rarity to one level takes. ID is rarity * 1000 + level.
	/// </summary>
	public class CardLevelMapper : IDataMapper
	{
		public List<GameModel> Map(XmlDocument doc)
		{
			var list = new List<GameModel>();
			if (doc == null || doc.DocumentElement == null)
			{
				return list;
			}
			foreach (XmlElement node in doc.DocumentElement.SelectAllNodes("card_level"))
			{
				list.Add(this.Map(node));
			}
			return list;
		}

		public GameModel Map(XmlElement element)
		{
			var level = new CardLevel
			{
				Level = element.NodeToInt("level"),
				Rarity = element.NodeToInt("rarity"),
				Salvage = element.NodeToInt("salvage"),
				SPCost = element.NodeToInt("sp_cost"),
				ItemCost = new KeyValuePair<int, int>(element.NodeToInt("item_id"), element.NodeToInt("item_count"))
			};
			level.ID = level.Rarity * 1000 + level.Level;
			return level;
		}
	}
}
