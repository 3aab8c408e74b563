using Tyrant.Utils;

/// <summary>
/// A battle report; data is kept as the server sent it.
/// </summary>
public class ServiceReportData : ServiceData
{
	public int ReportID { get; set; }
	public long Time { get; set; }
	public JSONObject Data { get; set; }

	public ServiceReportData()
	{
	}

	public ServiceReportData(JSONObject json)
	{
		Map(json);
	}

	public override void Map(JSONObject json)
	{
		ReportID = JSONUtils.ToJSONInt(json, "report_id");
		Time = JSONUtils.ToJSONLong(json, "time");
		Data = json == null ? null : json.GetField("data");
	}
}
