using Tyrant.Utils;

/// <summary>
/// A card in a battle, keyed by CardUID. Health is its full health and CurrentHealth what is
/// left; FieldOrder is its field slot, -1 while it is not on the field.
/// </summary>
public class ServiceCombatCardMapData : ServiceCardData
{
	public int CardUID { get; set; }
	public string OwnerID { get; set; }
	public int Health { get; set; }
	public int CurrentHealth { get; set; }
	public int FieldOrder { get; set; }

	public ServiceCombatCardMapData()
	{
		FieldOrder = -1;
	}

	public ServiceCombatCardMapData(JSONObject json) : this()
	{
		Map(json);
	}

	public override void Map(JSONObject json)
	{
		base.Map(json);
		CardUID = JSONUtils.ToJSONInt(json, "card_uid");
		OwnerID = JSONUtils.ToJSONString(json, "owner_id");
		Health = JSONUtils.ToJSONInt(json, "health");
		CurrentHealth = JSONUtils.ToJSONInt(json, "current_health", Health);
		FieldOrder = JSONUtils.ToJSONInt(json, "field_order", -1);
	}
}
