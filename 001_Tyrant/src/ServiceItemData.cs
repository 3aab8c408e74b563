using Tyrant.Utils;

/// <summary>
/// A quantity of one item, as a fusion needs it or a reward gives it.
/// </summary>
public class ServiceItemData : ServiceData
{
	public int itemID { get; set; }
	public int quantity { get; set; }

	public override void Map(JSONObject json)
	{
		itemID = JSONUtils.ToJSONInt(json, "item_id");
		quantity = JSONUtils.ToJSONInt(json, "quantity", 1);
	}
}
