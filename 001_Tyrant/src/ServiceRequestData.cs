/// <summary>
/// The request side of a reply; the client reads nothing from it.
/// </summary>
public class ServiceRequestData : ServiceData
{
	public ServiceRequestData()
	{
	}

	public ServiceRequestData(JSONObject json)
	{
		Map(json);
	}
}
