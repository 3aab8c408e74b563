using Tyrant.Utils;

/// <summary>
/// Selects the cards of one set within a rarity range (both bounds included).
/// </summary>
public class ServiceUnitSetDescription : ServiceData
{
	public int Set { get; set; }
	public int MinRarity { get; set; }
	public int MaxRarity { get; set; }

	public override void Map(JSONObject json)
	{
		Set = JSONUtils.ToJSONInt(json, "set");
		MinRarity = JSONUtils.ToJSONInt(json, "min_rarity");
		MaxRarity = JSONUtils.ToJSONInt(json, "max_rarity", 6);
	}
}
