using Tyrant.Utils;

/// <summary>
/// The outcome every reply carries at its top level: result, message and version.
/// </summary>
public class ServiceBasicData : ServiceData
{
	public bool Result { get; set; }
	public string ResultMessage { get; set; }
	public string Version { get; set; }

	public ServiceBasicData()
	{
	}

	public ServiceBasicData(JSONObject json)
	{
		Map(json);
	}

	public override void Map(JSONObject json)
	{
		Result = JSONUtils.ToJSONBool(json, "result");
		ResultMessage = JSONUtils.ToJSONString(json, "message");
		Version = JSONUtils.ToJSONString(json, "version");
	}
}
