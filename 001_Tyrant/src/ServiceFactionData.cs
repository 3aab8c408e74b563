using Tyrant.Utils;

/// <summary>
/// A faction the player may join; picture is its icon, character its portrait.
/// </summary>
public class ServiceFactionData : ServiceData
{
	public int id { get; set; }
	public string name { get; set; }
	public string desc { get; set; }
	public string picture { get; set; }
	public string character { get; set; }

	public override void Map(JSONObject json)
	{
		id = JSONUtils.ToJSONInt(json, "id");
		name = JSONUtils.ToJSONString(json, "name");
		desc = JSONUtils.ToJSONString(json, "desc");
		picture = JSONUtils.ToJSONString(json, "picture");
		character = JSONUtils.ToJSONString(json, "character");
	}
}
