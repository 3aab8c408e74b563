using Tyrant.Utils;

/// <summary>
/// One level of an upgrade: its price, build time in seconds, requirements and what it gives.
/// </summary>
public class ServiceUpgradeLevelDefinition : ServiceData
{
	public int Level { get; set; }
	public int BuildTime { get; set; }
	public int SoftCost { get; set; }
	public int PlayerLevelReq { get; set; }
	public int RatingReq { get; set; }
	public int NumSquads { get; set; }
	public int BankCap { get; set; }
	public int MoneyPerHour { get; set; }

	public override void Map(JSONObject json)
	{
		Level = JSONUtils.ToJSONInt(json, "level");
		BuildTime = JSONUtils.ToJSONInt(json, "build_time");
		SoftCost = JSONUtils.ToJSONInt(json, "soft_cost");
		PlayerLevelReq = JSONUtils.ToJSONInt(json, "player_level_req");
		RatingReq = JSONUtils.ToJSONInt(json, "rating_req");
		NumSquads = JSONUtils.ToJSONInt(json, "num_squads");
		BankCap = JSONUtils.ToJSONInt(json, "bank_cap");
		MoneyPerHour = JSONUtils.ToJSONInt(json, "money_per_hour");
	}
}
