using System.Collections.Generic;
using Tyrant.Utils;

/// <summary>
/// A battle's state (battle_data). Cards holds every card known to the player, keyed by its UID
/// as text; Hand lists the UIDs the player may play. Outcome is 0 while the battle runs, 1 for a
/// victory and 2 for a defeat. Turns lists the turns played, in order.
/// </summary>
public class ServiceCombatData : ServiceData
{
	public int HostID { get; set; }
	public long BattleID { get; set; }
	public string DefenderID { get; set; }
	public int Outcome { get; set; }
	public Dictionary<string, ServiceCombatCardMapData> Cards { get; set; }
	public List<int> Hand { get; set; }
	public List<ServiceCombatTurnData> Turns { get; set; }
	public ServiceRewardData Rewards { get; set; }
	public ServiceBattleMessage Message { get; set; }
	public List<ServiceCardLevelUpData> CardLevelUpData { get; set; }

	public ServiceCombatData()
	{
		Cards = new Dictionary<string, ServiceCombatCardMapData>();
		Hand = new List<int>();
		Turns = new List<ServiceCombatTurnData>();
		CardLevelUpData = new List<ServiceCardLevelUpData>();
	}

	public ServiceCombatData(JSONObject json) : this()
	{
		Map(json);
	}

	public override void Map(JSONObject json)
	{
		HostID = JSONUtils.ToJSONInt(json, "host_id");
		BattleID = JSONUtils.ToJSONLong(json, "battle_id");
		DefenderID = JSONUtils.ToJSONString(json, "defender_id");
		Outcome = JSONUtils.ToJSONInt(json, "outcome");
		Cards = new Dictionary<string, ServiceCombatCardMapData>();
		JSONObject map = json == null ? null : json.GetField("card_map");
		if (map != null && map.list != null)
		{
			for (int i = 0; i < map.list.Count; i++)
			{
				var card = new ServiceCombatCardMapData(map.list[i]);
				string key = map.keys != null && i < map.keys.Count ? map.keys[i] : card.CardUID.ToString();
				if (card.CardUID == 0)
				{
					card.CardUID = key.ToInt();
				}
				Cards[key] = card;
			}
		}
		Hand = JSONUtils.ToJSONIntList(json, "hand");
		Turns = JSONUtils.ToJSONList<ServiceCombatTurnData>(json, "turns") ?? new List<ServiceCombatTurnData>();
		Rewards = json != null && json.GetField("rewards") != null ? new ServiceRewardData(json.GetField("rewards")) : null;
		Message = json != null && json.GetField("battle_message") != null ? new ServiceBattleMessage(json.GetField("battle_message")) : null;
	}
}
