using Tyrant.Utils;

/// <summary>
/// Skill points a unit gained in a battle (unit_sp_gained).
/// </summary>
public class ServiceCardLevelUpData : ServiceData
{
	public int UnitIndex { get; set; }
	public int CardID { get; set; }
	public int SPGained { get; set; }
	public int Level { get; set; }

	public ServiceCardLevelUpData()
	{
	}

	public ServiceCardLevelUpData(JSONObject json)
	{
		Map(json);
	}

	public override void Map(JSONObject json)
	{
		UnitIndex = JSONUtils.ToJSONInt(json, "unit_index");
		CardID = JSONUtils.ToJSONInt(json, "card_id");
		SPGained = JSONUtils.ToJSONInt(json, "sp_gained");
		Level = JSONUtils.ToJSONInt(json, "level");
	}
}
