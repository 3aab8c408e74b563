using Tyrant.Utils;

/// <summary>
/// One member of a group.
/// </summary>
public class ServiceGuildMemberData : ServiceData
{
	public string UserID { get; set; }
	public string Name { get; set; }
	public int Rating { get; set; }

	public ServiceGuildMemberData()
	{
	}

	public ServiceGuildMemberData(JSONObject json)
	{
		Map(json);
	}

	public override void Map(JSONObject json)
	{
		UserID = JSONUtils.ToJSONString(json, "user_id");
		Name = JSONUtils.ToJSONString(json, "name");
		Rating = JSONUtils.ToJSONInt(json, "rating");
	}
}
