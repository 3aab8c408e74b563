using UnityEngine;

using System.Collections.Generic;
using Tyrant.Utils;

/// <summary>
/// The reply to initGame and updateGame: an APIResponse plus the start-up settings.
/// </summary>
public class InitResponse : APIResponse
{
	public int LatestClientVersion { get; set; }
	public string iTunesAppID { get; set; }
	public string uaAppID { get; set; }
	public string uaAppSecret { get; set; }
	public string TutorialFile { get; set; }
	public List<ServiceAssetBundleData> assetBundles { get; set; }
	public List<ServiceUpgradeDefinition> UpgradeDefinitions { get; set; }
	public List<DataObject> reports { get; set; }

	public InitResponse() : base()
	{
		UpgradeDefinitions = new List<ServiceUpgradeDefinition>();
		Upgrades = new List<ServiceUpgradeData>();
	}

	public InitResponse(JSONObject json) : base(json)
	{
		LatestClientVersion = JSONUtils.ToJSONInt(json, "latest_client_version");
		iTunesAppID = JSONUtils.ToJSONString(json, "itunes_app_id");
		uaAppID = JSONUtils.ToJSONString(json, "ua_app_id");
		uaAppSecret = JSONUtils.ToJSONString(json, "ua_app_secret");

		// Null keeps DataManager's own tutorial URL; null bundles keep the bundles already set up.
		if (json.HasField("tutorial_file"))
			TutorialFile = JSONUtils.ToJSONString(json, "tutorial_file");
		if (json.HasField("asset_bundles"))
			assetBundles = JSONUtils.ToJSONList<ServiceAssetBundleData>(json, "asset_bundles");

		// UpgradeManager reads both lists at start-up, so neither is left null.
		UpgradeDefinitions = json.HasField("upgrades_data") ? JSONUtils.ToJSONList<ServiceUpgradeDefinition>(json, "upgrades_data") : new List<ServiceUpgradeDefinition>();
		if (Upgrades == null)
			Upgrades = new List<ServiceUpgradeData>();

		reports = new List<DataObject>();
		if (json.HasField("battle_reports"))
		{
			foreach (JSONObject j in json.GetField("battle_reports").list)
			{
				if (j.HasField("data"))
					reports.Add(new ServiceReportData(j));
			}
		}
	}
}
