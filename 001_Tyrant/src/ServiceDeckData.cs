using Tyrant.Utils;

/// <summary>
/// One squad. Its cards are the owned units whose DeckID is this DeckID; 0 is the reserves.
/// The repair times are epoch seconds.
/// </summary>
public class ServiceDeckData : ServiceData
{
	public int DeckID { get; set; }
	public string Name { get; set; }
	public long RepairStartTime { get; set; }
	public long RepairEndTime { get; set; }

	public ServiceDeckData()
	{
	}

	public ServiceDeckData(JSONObject json)
	{
		Map(json);
	}

	public override void Map(JSONObject json)
	{
		DeckID = JSONUtils.ToJSONInt(json, "deck_id");
		Name = JSONUtils.ToJSONString(json, "name");
		RepairStartTime = JSONUtils.ToJSONLong(json, "repair_start_time");
		RepairEndTime = JSONUtils.ToJSONLong(json, "repair_end_time");
	}
}
