using Tyrant.Utils;

/// <summary>
/// The level the player has reached in one upgrade (base_upgrades).
/// </summary>
public class ServiceUpgradeData : ServiceData
{
	public int UpgradeID { get; set; }
	public int Level { get; set; }

	public override void Map(JSONObject json)
	{
		UpgradeID = JSONUtils.ToJSONInt(json, "upgrade_id");
		Level = JSONUtils.ToJSONInt(json, "level");
	}
}
