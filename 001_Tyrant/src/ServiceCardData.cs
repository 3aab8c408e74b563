using Tyrant.Utils;

/// <summary>
/// One owned unit, or a display-only card when UnitIndex is 0. SlotID -1 means no fixed slot in
/// its deck; DeckID 0 is the reserves.
/// </summary>
public class ServiceCardData : ServiceData
{
	public int CardID { get; set; }
	public int Level { get; set; }
	public int UnitIndex { get; set; }
	public int EquipmentID { get; set; }
	public int DeckID { get; set; }
	public int SlotID { get; set; }
	public int UpgradeCost { get; set; }
	public int Quantity { get; set; }

	public ServiceCardData()
	{
		Level = 1;
		SlotID = -1;
		Quantity = 1;
	}

	public ServiceCardData(JSONObject json) : this()
	{
		Map(json);
	}

	public ServiceCardData(int cardID) : this()
	{
		CardID = cardID;
	}

	/// <summary>
	/// For user_cards, whose keys are the card ids; json may be null.
	/// </summary>
	public ServiceCardData(int cardID, JSONObject json) : this()
	{
		Map(json);
		CardID = cardID;
	}

	public override void Map(JSONObject json)
	{
		CardID = JSONUtils.ToJSONInt(json, "card_id", CardID);
		Level = JSONUtils.ToJSONInt(json, "level", Level);
		UnitIndex = JSONUtils.ToJSONInt(json, "unit_index", UnitIndex);
		EquipmentID = JSONUtils.ToJSONInt(json, "equipment_id", EquipmentID);
		DeckID = JSONUtils.ToJSONInt(json, "deck_id", DeckID);
		SlotID = JSONUtils.ToJSONInt(json, "slot_id", SlotID);
		UpgradeCost = JSONUtils.ToJSONInt(json, "upgrade_cost", UpgradeCost);
		Quantity = JSONUtils.ToJSONInt(json, "quantity", Quantity);
	}
}
