/*
 * Holds one special event read from a server reply. The JSON constructor maps it at once. The
 * empty constructor leaves every member at its type default until Map is called.
 */
using Tyrant.Utils;

/// <summary>
/// A running special event; the times are epoch seconds, Banner its announcement text.
/// </summary>
public class ServiceEventData : ServiceData
{
	public int EventID { get; set; }
	public string Name { get; set; }
	public string Icon { get; set; }
	public string Banner { get; set; }
	public long StartTime { get; set; }
	public long EndTime { get; set; }

	public ServiceEventData()
	{
	}

	public ServiceEventData(JSONObject json)
	{
		Map(json);
	}

	public override void Map(JSONObject json)
	{
		EventID = JSONUtils.ToJSONInt(json, "event_id");
		Name = JSONUtils.ToJSONString(json, "name");
		Icon = JSONUtils.ToJSONString(json, "icon");
		Banner = JSONUtils.ToJSONString(json, "banner");
		// Both times are read as longs through ToJSONLong.
		StartTime = JSONUtils.ToJSONLong(json, "start_time");
		EndTime = JSONUtils.ToJSONLong(json, "end_time");
	}
}
