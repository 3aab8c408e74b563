using Tyrant.Utils;

/// <summary>
/// A downloadable asset bundle: url is relative to AppManager.AssetUrl unless absolute.
/// </summary>
public class ServiceAssetBundleData : ServiceData
{
	public int id { get; set; }
	public string name { get; set; }
	public string url { get; set; }
	public int version { get; set; }

	public ServiceAssetBundleData()
	{
	}

	public ServiceAssetBundleData(JSONObject json)
	{
		Map(json);
	}

	public override void Map(JSONObject json)
	{
		id = JSONUtils.ToJSONInt(json, "id");
		name = JSONUtils.ToJSONString(json, "name");
		url = JSONUtils.ToJSONString(json, "url");
		version = JSONUtils.ToJSONInt(json, "version");
	}
}
