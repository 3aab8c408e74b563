using System.Collections.Generic;
using Tyrant.Utils;

/// <summary>
/// A fusion recipe: the cards and items it takes, and the unit (UnitID) or item (ItemID) it
/// makes Number of, after FuseTime seconds. UpgradeID is the research that unlocks it.
/// </summary>
public class ServiceFusionData : ServiceData
{
	public int FusionID { get; set; }
	public string Name { get; set; }
	public bool isResearched { get; set; }
	public int Order { get; set; }
	public List<int> CardRequirements { get; set; }
	public List<ServiceItemData> ItemRequirements { get; set; }
	public int FuseTime { get; set; }
	public int Number { get; set; }
	public int UnitID { get; set; }
	public int ItemID { get; set; }
	public int UpgradeID { get; set; }

	public ServiceFusionData()
	{
		CardRequirements = new List<int>();
		ItemRequirements = new List<ServiceItemData>();
	}

	public int getOrder()
	{
		return Order;
	}

	public override void Map(JSONObject json)
	{
		FusionID = JSONUtils.ToJSONInt(json, "fusion_id");
		Name = JSONUtils.ToJSONString(json, "name");
		isResearched = JSONUtils.ToJSONBool(json, "is_researched");
		Order = JSONUtils.ToJSONInt(json, "order");
		CardRequirements = JSONUtils.ToJSONIntList(json, "card_requirements");
		ItemRequirements = JSONUtils.ToJSONList<ServiceItemData>(json, "item_requirements") ?? new List<ServiceItemData>();
		FuseTime = JSONUtils.ToJSONInt(json, "fuse_time");
		Number = JSONUtils.ToJSONInt(json, "number", 1);
		UnitID = JSONUtils.ToJSONInt(json, "unit_id");
		ItemID = JSONUtils.ToJSONInt(json, "item_id");
		UpgradeID = JSONUtils.ToJSONInt(json, "upgrade_id");
	}
}
