using System.Collections.Generic;
using System.Xml;
using Tyrant.Utils;

// Cards file: <card> with children id, name, desc, picture, bundle_id, mesh_name, reserve,
// rarity, fusion, card_type (repeated), card_set, attack_type, is_infantry, is_hero, max_level,
// and one <level> per level with level, attack, health, cost and <skill id="" x="" s=""/>
// (s, the skill type shown, defaults to id).

namespace Tyrant.Data
{
	/// <summary>
	/// Reads cards and their per-level stats from the cards XML into Card models.
	/// </summary>
	public class CardMapper : IDataMapper
	{
		public List<GameModel> Map(XmlDocument doc)
		{
			var list = new List<GameModel>();
			if (doc == null || doc.DocumentElement == null)
			{
				return list;
			}
			foreach (XmlElement node in doc.DocumentElement.SelectAllNodes("card"))
			{
				list.Add(this.Map(node));
			}
			return list;
		}

		/// <summary>
		/// max_level falls back to the highest level listed.
		/// </summary>
		public GameModel Map(XmlElement element)
		{
			var card = new Card
			{
				ID = element.NodeToInt("id"),
				Name = element.NodeToString("name"),
				Desc = element.NodeToString("desc"),
				Picture = element.NodeToString("picture"),
				BundleID = element.NodeToInt("bundle_id"),
				MeshName = element.NodeToString("mesh_name"),
				Reserve = element.NodeToInt("reserve"),
				Rarity = element.NodeToInt("rarity"),
				Fusion = element.NodeToInt("fusion"),
				CardTypes = new List<int>(),
				CardSet = element.NodeToInt("card_set"),
				AttackType = element.NodeToInt("attack_type"),
				IsInfantry = element.NodeToBool("is_infantry"),
				IsHero = element.NodeToBool("is_hero"),
				stats = new List<CardLevelStats>()
			};
			foreach (XmlElement type in element.SelectAllNodes("card_type"))
			{
				card.CardTypes.Add(type.OwnNodeToInt(0));
			}
			int highest = 0;
			foreach (XmlElement levelNode in element.SelectAllNodes("level"))
			{
				var stats = new CardLevelStats
				{
					Level = levelNode.NodeToInt("level"),
					Attack = levelNode.NodeToInt("attack"),
					Health = levelNode.NodeToInt("health"),
					Cost = levelNode.NodeToInt("cost")
				};
				foreach (XmlElement skillNode in levelNode.SelectAllNodes("skill"))
				{
					string id = skillNode.OwnAttributeToString("id");
					string s = skillNode.OwnAttributeToString("s");
					stats.Skills.Add(new CardSkill
					{
						SkillID = id,
						X = XmlExtensions.ParseInt(skillNode.OwnAttributeToString("x"), 0),
						S = s.Length > 0 ? s : id
					});
				}
				if (stats.Level > highest)
				{
					highest = stats.Level;
				}
				card.stats.Add(stats);
			}
			card.maxLevel = element["max_level"].OwnNodeToInt(highest);
			return card;
		}
	}
}
