/*
 * Describes one in-app product offer from a server reply. It has no constructor taking JSON, so a
 * caller must create it and then call Map to fill it.
 */
using Tyrant.Utils;

/// <summary>
/// An in-app product: its store identifier and the war bonds it gives.
/// </summary>
public class ServicePurchaseIdentifierData : ServiceData
{
	public string Identifier { get; set; }
	public int Warbonds { get; set; }
	public string Icon { get; set; }
	public string Discount { get; set; }
	public string SpecialIcon { get; set; }
	public bool Hidden { get; set; }
	/// <summary>
	/// EndTime is a double, read with ToJSONDouble, unlike the long times of events and decks.
	/// </summary>
	public double EndTime { get; set; }

	public override void Map(JSONObject json)
	{
		Identifier = JSONUtils.ToJSONString(json, "identifier");
		Warbonds = JSONUtils.ToJSONInt(json, "warbonds");
		Icon = JSONUtils.ToJSONString(json, "icon");
		Discount = JSONUtils.ToJSONString(json, "discount");
		SpecialIcon = JSONUtils.ToJSONString(json, "special_icon");
		Hidden = JSONUtils.ToJSONBool(json, "hidden");
		EndTime = JSONUtils.ToJSONDouble(json, "end_time");
	}
}
