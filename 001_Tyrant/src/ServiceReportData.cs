/// <summary>
/// A battle report (battle_reports); the client reads nothing from it.
/// </summary>
public class ServiceReportData : ServiceData
{
	public ServiceReportData()
	{
	}

	public ServiceReportData(JSONObject json)
	{
		Map(json);
	}
}
