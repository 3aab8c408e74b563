using Tyrant.Utils;

/// <summary>
/// A downloadable asset bundle: url is under the server's asset_bundles/ unless absolute.
/// </summary>
public class ServiceAssetBundleData : ServiceData
{
	public int id { get; set; }
	public string url { get; set; }

	public override void Map(JSONObject json)
	{
		id = JSONUtils.ToJSONInt(json, "id");
		url = JSONUtils.ToJSONString(json, "url");
	}
}
