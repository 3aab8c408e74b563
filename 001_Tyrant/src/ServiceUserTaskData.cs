/*
 * Holds the player's running timers as read from a server reply: Map sets every property from its
 * snake_case key through JSONUtils, so a missing or JSON-null key leaves 0, which reads as an idle
 * slot.
 */
using Tyrant.Utils;

/// <summary>
/// The player's running timers (user_tasks). An index or item of 0 means that slot is idle.
/// </summary>
public class ServiceUserTaskData : ServiceData
{
	/// <summary>
	/// StoreManager.checkForForgeItem asks the server to settle a fusion when this is above 0 and
	/// ForgeEndTime has passed.
	/// </summary>
	public int ForgeItem { get; set; }
	public long ForgeStartTime { get; set; }
	public long ForgeEndTime { get; set; }
	public int BaseUpgradeIndex { get; set; }
	public long BaseUpgradeEndTime { get; set; }
	public int UnitUpgradeIndex { get; set; }
	public long UnitUpgradeStartTime { get; set; }
	public long UnitUpgradeEndTime { get; set; }
	public int BankAmount { get; set; }
	public long LastCollectTime { get; set; }

	public override void Map(JSONObject json)
	{
		// Values pass through a double and are truncated, so 12.9 or the string "12.9" gives 12.
		ForgeItem = JSONUtils.ToJSONInt(json, "forge_item");
		ForgeStartTime = JSONUtils.ToJSONLong(json, "forge_start_time");
		ForgeEndTime = JSONUtils.ToJSONLong(json, "forge_end_time");
		BaseUpgradeIndex = JSONUtils.ToJSONInt(json, "base_upgrade_index");
		BaseUpgradeEndTime = JSONUtils.ToJSONLong(json, "base_upgrade_end_time");
		UnitUpgradeIndex = JSONUtils.ToJSONInt(json, "unit_upgrade_index");
		UnitUpgradeStartTime = JSONUtils.ToJSONLong(json, "unit_upgrade_start_time");
		UnitUpgradeEndTime = JSONUtils.ToJSONLong(json, "unit_upgrade_end_time");
		BankAmount = JSONUtils.ToJSONInt(json, "bank_amount");
		LastCollectTime = JSONUtils.ToJSONLong(json, "last_collect_time");
	}
}
