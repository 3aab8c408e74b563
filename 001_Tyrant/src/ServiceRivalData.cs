using Tyrant.Utils;

/// <summary>
/// A player that can be hunted (hunting_targets).
/// </summary>
public class ServiceRivalData : ServiceData
{
	public string UserID { get; set; }
	public string Name { get; set; }
	public int Level { get; set; }
	public int TrophyRating { get; set; }

	public ServiceRivalData()
	{
	}

	public ServiceRivalData(JSONObject json)
	{
		Map(json);
	}

	public override void Map(JSONObject json)
	{
		UserID = JSONUtils.ToJSONString(json, "user_id");
		Name = JSONUtils.ToJSONString(json, "name");
		Level = JSONUtils.ToJSONInt(json, "level");
		TrophyRating = JSONUtils.ToJSONInt(json, "trophy_rating");
	}
}
