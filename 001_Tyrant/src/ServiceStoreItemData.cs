/*
 * Holds one store offer read from a server reply. Map copies each field by its key. It then keeps
 * gacha_data only when the field is present and is not a JSON null, so a non-null gachaData marks
 * a random-draw offer. The empty constructor leaves every member at its default; the JSON one maps
 * at once.
 */
using Tyrant.Utils;

/// <summary>
/// A store offer. It costs GoldCost coins, or Cost war bonds when UsesWarBonds (WarBondCost is
/// the price shown), or is the in-app product Bundle. gachaData is set for random-draw offers.
/// </summary>
public class ServiceStoreItemData : ServiceData
{
	public int ItemID { get; set; }
	public string Name { get; set; }
	public string Picture { get; set; }
	public string AnimPicture { get; set; }
	public string WebPicture { get; set; }
	public string MeshName { get; set; }
	public int GoldCost { get; set; }
	public int WarBondCost { get; set; }
	public int Cost { get; set; }
	public bool UsesWarBonds { get; set; }
	public string Bundle { get; set; }
	public int FactoryLevelReq { get; set; }
	public string Discount { get; set; }
	public double EndTime { get; set; }
	public JSONObject gachaData { get; set; }

	public ServiceStoreItemData()
	{
	}

	public ServiceStoreItemData(JSONObject json)
	{
		Map(json);
	}

	public override void Map(JSONObject json)
	{
		ItemID = JSONUtils.ToJSONInt(json, "item_id");
		Name = JSONUtils.ToJSONString(json, "name");
		Picture = JSONUtils.ToJSONString(json, "picture");
		AnimPicture = JSONUtils.ToJSONString(json, "anim_picture");
		WebPicture = JSONUtils.ToJSONString(json, "web_picture");
		MeshName = JSONUtils.ToJSONString(json, "mesh_name");
		GoldCost = JSONUtils.ToJSONInt(json, "gold_cost");
		WarBondCost = JSONUtils.ToJSONInt(json, "war_bond_cost");
		Cost = JSONUtils.ToJSONInt(json, "cost");
		UsesWarBonds = JSONUtils.ToJSONBool(json, "uses_war_bonds");
		Bundle = JSONUtils.ToJSONString(json, "bundle");
		FactoryLevelReq = JSONUtils.ToJSONInt(json, "factory_level_req");
		Discount = JSONUtils.ToJSONString(json, "discount");
		// EndTime is read as a double, like the end time of in-app products.
		EndTime = JSONUtils.ToJSONDouble(json, "end_time");
		// json may be null, so the field is looked up only on a real object.
		JSONObject gacha = json == null ? null : json.GetField("gacha_data");
		// A JSON null value becomes a C# null here rather than being kept as an object of type
		// NULL.
		gachaData = gacha != null && gacha.type != JSONObject.Type.NULL ? gacha : null;
	}
}
