/*
 * A map location read from server JSON by Map, taking ID, Name and MapBG from the id, name and
 * map_bg fields. ToString prints all three.
 */
using Tyrant.Utils;

/// <summary>
/// A map location; MapBG names its terrain.
/// </summary>
public class Location : ServiceData
{
	public int ID { get; set; }
	public string Name { get; set; }
	public string MapBG { get; set; }

	public override void Map(JSONObject json)
	{
		ID = JSONUtils.ToJSONInt(json, "id");
		Name = JSONUtils.ToJSONString(json, "name");
		MapBG = JSONUtils.ToJSONString(json, "map_bg");
	}

	public override string ToString()
	{
		return string.Format("[Location: ID={0}, Name={1}, MapBG={2}]", ID, Name, MapBG);
	}
}
