using System.Collections.Generic;
using Tyrant.Data;
using Tyrant.Utils;

/// <summary>
/// An equipment definition. CardTypes lists the card types that may carry it (empty: any);
/// SkillBonus is null when it grants no skill.
/// </summary>
public class ServiceEquipmentData : ServiceData
{
	public int EquipmentID { get; set; }
	public string Name { get; set; }
	public string Image { get; set; }
	public int Rarity { get; set; }
	public int AttackBonus { get; set; }
	public int DefenseBonus { get; set; }
	public CardSkill SkillBonus { get; set; }
	public List<int> CardTypes { get; set; }

	public ServiceEquipmentData()
	{
		CardTypes = new List<int>();
	}

	public override void Map(JSONObject json)
	{
		EquipmentID = JSONUtils.ToJSONInt(json, "equipment_id");
		Name = JSONUtils.ToJSONString(json, "name");
		Image = JSONUtils.ToJSONString(json, "image");
		Rarity = JSONUtils.ToJSONInt(json, "rarity");
		AttackBonus = JSONUtils.ToJSONInt(json, "attack_bonus");
		DefenseBonus = JSONUtils.ToJSONInt(json, "defense_bonus");
		JSONObject skill = json == null ? null : json.GetField("skill_bonus");
		SkillBonus = skill != null && skill.type == JSONObject.Type.OBJECT ? new CardSkill(skill) : null;
		CardTypes = JSONUtils.ToJSONIntList(json, "card_types");
	}
}
