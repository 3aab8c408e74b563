using Tyrant.Utils;

/// <summary>
/// The player's faction (faction_info): its id (0 when the player has none) and standing.
/// </summary>
public class ServiceFactionInfoData : ServiceData
{
	public int factionID { get; set; }
	public int numMembers { get; set; }
	public int totalRating { get; set; }

	public ServiceFactionInfoData()
	{
	}

	public ServiceFactionInfoData(JSONObject json)
	{
		Map(json);
	}

	public override void Map(JSONObject json)
	{
		factionID = JSONUtils.ToJSONInt(json, "faction_id");
		numMembers = JSONUtils.ToJSONInt(json, "num_members");
		totalRating = JSONUtils.ToJSONInt(json, "total_rating");
	}
}
