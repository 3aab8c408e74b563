using Tyrant.Utils;

/// <summary>
/// A campaign the player can fight: Progress missions done of MaxProgress. MissionType 2 is a
/// boss; MapBG, when set, overrides the location's terrain.
/// </summary>
public class ServiceCampaignData : ServiceData
{
	public int CampaignID { get; set; }
	public int LocationID { get; set; }
	public string Name { get; set; }
	public int MissionType { get; set; }
	public string MapBG { get; set; }
	public int Progress { get; set; }
	public int MaxProgress { get; set; }

	public override void Map(JSONObject json)
	{
		CampaignID = JSONUtils.ToJSONInt(json, "campaign_id");
		LocationID = JSONUtils.ToJSONInt(json, "location_id");
		Name = JSONUtils.ToJSONString(json, "name");
		MissionType = JSONUtils.ToJSONInt(json, "mission_type");
		MapBG = JSONUtils.ToJSONString(json, "map_bg");
		Progress = JSONUtils.ToJSONInt(json, "progress");
		MaxProgress = JSONUtils.ToJSONInt(json, "max_progress");
	}
}
