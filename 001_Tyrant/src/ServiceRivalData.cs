using Tyrant.Utils;

/// <summary>
/// A player that can be hunted (hunting_targets).
/// </summary>
public class ServiceRivalData : ServiceData
{
	public string Name { get; set; }

	public ServiceRivalData()
	{
	}

	public ServiceRivalData(JSONObject json)
	{
		Map(json);
	}

	public override void Map(JSONObject json)
	{
		Name = JSONUtils.ToJSONString(json, "name");
	}
}
