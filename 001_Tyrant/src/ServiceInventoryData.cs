using Tyrant.Utils;

/// <summary>
/// How many of one item the player owns (user_inventory).
/// </summary>
public class ServiceInventoryData : ServiceData
{
	public int ItemID { get; set; }
	public int NumOwned { get; set; }

	public override void Map(JSONObject json)
	{
		ItemID = JSONUtils.ToJSONInt(json, "item_id");
		NumOwned = JSONUtils.ToJSONInt(json, "num_owned");
	}
}
