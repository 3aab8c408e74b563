using System.Collections.Generic;
using System.Xml;
using Tyrant.Utils;

// Cards file: <skill_type> with children id (the string SkillTypeID), name, desc, icon, order,
// anim, anim_flip_y, target_anim, loop_anim, sound, card_value_cost, card_value_passive.

namespace Tyrant.Data
{
	/// <summary>
	/// Reads skill types from the cards XML. The numeric ID is the position in the file, from 1;
	/// the ids read are handed to CardSkillFactory.
	/// </summary>
	public class SkillTypeMapper : IDataMapper
	{
		public List<GameModel> Map(XmlDocument doc)
		{
			var list = new List<GameModel>();
			var types = new List<SkillType>();
			if (doc != null && doc.DocumentElement != null)
			{
				foreach (XmlElement node in doc.DocumentElement.SelectAllNodes("skill_type"))
				{
					var type = (SkillType)this.Map(node);
					type.ID = types.Count + 1;
					types.Add(type);
					list.Add(type);
				}
			}
			CardSkillFactory.SetSkillTypes(types);
			return list;
		}

		public GameModel Map(XmlElement element)
		{
			return new SkillType
			{
				SkillTypeID = element.NodeToString("id"),
				Name = element.NodeToString("name"),
				Desc = element.NodeToString("desc"),
				Icon = element.NodeToString("icon"),
				Order = element.NodeToInt("order"),
				Anim = element.NodeToString("anim"),
				AnimFlipY = element.NodeToBool("anim_flip_y"),
				TargetAnim = element.NodeToString("target_anim"),
				LoopAnim = element.NodeToString("loop_anim"),
				Sound = element.NodeToString("sound"),
				CardValueCost = element.NodeToString("card_value_cost"),
				CardValuePassive = element.NodeToString("card_value_passive")
			};
		}
	}
}
