using System.Collections.Generic;
using Tyrant.Utils;

/// <summary>
/// One turn of a battle, an entry of battle_data.turns: who moved, the card they played (0 when
/// none) and the slot it went to, then the attacks of that turn in order.
/// </summary>
public class ServiceCombatTurnData : ServiceData
{
	// Counts from 1 through the whole battle.
	public int Turn { get; set; }
	public string OwnerID { get; set; }
	public int CardUID { get; set; }
	public int FieldOrder { get; set; }
	public List<ServiceCombatAttackData> Attacks { get; set; }

	public override void Map(JSONObject json)
	{
		base.Map(json);
		Turn = JSONUtils.ToJSONInt(json, "turn", 0);
		OwnerID = JSONUtils.ToJSONString(json, "owner_id", string.Empty);
		CardUID = JSONUtils.ToJSONInt(json, "card_uid", 0);
		FieldOrder = JSONUtils.ToJSONInt(json, "field_order", -1);
		Attacks = JSONUtils.ToJSONList<ServiceCombatAttackData>(json, "attacks") ?? new List<ServiceCombatAttackData>();
	}
}
