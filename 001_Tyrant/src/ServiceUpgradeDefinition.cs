using System.Collections.Generic;
using Tyrant.Utils;

/// <summary>
/// An upgrade or research and its levels. Category 1 is the helicarrier, 2 fusion, 4 equipment;
/// Card or EquipmentID names what a research unlocks.
/// </summary>
public class ServiceUpgradeDefinition : ServiceData
{
	public int UpgradeID { get; set; }
	public string Name { get; set; }
	public string Desc { get; set; }
	public string Image { get; set; }
	public int Category { get; set; }
	public int Order { get; set; }
	public string Skill { get; set; }
	public int EquipmentID { get; set; }
	public int Card { get; set; }
	public List<ServiceUpgradeLevelDefinition> Levels { get; set; }

	public ServiceUpgradeDefinition()
	{
		Levels = new List<ServiceUpgradeLevelDefinition>();
	}

	public int getMaxLevel()
	{
		int max = 0;
		foreach (ServiceUpgradeLevelDefinition l in Levels)
		{
			if (l.Level > max)
			{
				max = l.Level;
			}
		}
		return max;
	}

	/// <summary>
	/// Null when the upgrade has no such level.
	/// </summary>
	public ServiceUpgradeLevelDefinition getLevel(int level)
	{
		return Levels.Find(l => l.Level == level);
	}

	public override void Map(JSONObject json)
	{
		UpgradeID = JSONUtils.ToJSONInt(json, "upgrade_id");
		Name = JSONUtils.ToJSONString(json, "name");
		Desc = JSONUtils.ToJSONString(json, "desc");
		Image = JSONUtils.ToJSONString(json, "image");
		Category = JSONUtils.ToJSONInt(json, "category");
		Order = JSONUtils.ToJSONInt(json, "order");
		Skill = JSONUtils.ToJSONString(json, "skill");
		EquipmentID = JSONUtils.ToJSONInt(json, "equipment_id");
		Card = JSONUtils.ToJSONInt(json, "card");
		Levels = JSONUtils.ToJSONList<ServiceUpgradeLevelDefinition>(json, "levels") ?? new List<ServiceUpgradeLevelDefinition>();
	}
}
