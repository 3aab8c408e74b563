using Tyrant.Utils;

/// <summary>
/// A faction rank and the total rating it takes.
/// </summary>
public class ServiceFactionLevelData : ServiceData
{
	public int Level { get; set; }
	public string Name { get; set; }
	public int RatingReq { get; set; }

	public ServiceFactionLevelData()
	{
	}

	public ServiceFactionLevelData(JSONObject json)
	{
		Map(json);
	}

	public override void Map(JSONObject json)
	{
		Level = JSONUtils.ToJSONInt(json, "level");
		Name = JSONUtils.ToJSONString(json, "name");
		RatingReq = JSONUtils.ToJSONInt(json, "rating_req");
	}
}
