using Tyrant.Utils;

/// <summary>
/// The group the player belongs to (faction).
/// </summary>
public class ServiceGuildData : ServiceData
{
	public int ID { get; set; }
	public string Name { get; set; }

	public ServiceGuildData()
	{
	}

	public ServiceGuildData(JSONObject json)
	{
		Map(json);
	}

	public override void Map(JSONObject json)
	{
		ID = JSONUtils.ToJSONInt(json, "id");
		Name = JSONUtils.ToJSONString(json, "name");
	}
}
