/*
 * Collects a battle's rewards from the rewards object of battle_data. The JSON constructor runs
 * the empty one first, so both lists exist before Map replaces them.
 */
using System.Collections.Generic;
using Tyrant.Utils;

/// <summary>
/// What a battle gave: card ids, currencies, ratings, skill points and items.
/// </summary>
public class ServiceRewardData : ServiceData
{
	public int Damage { get; set; }
	public List<int> Cards { get; set; }
	public int Gold { get; set; }
	public int ArenaRating { get; set; }
	public int TrophyRating { get; set; }
	public int SP { get; set; }
	public List<ServiceItemData> Items { get; set; }

	public ServiceRewardData()
	{
		Cards = new List<int>();
		Items = new List<ServiceItemData>();
	}

	public ServiceRewardData(JSONObject json) : this()
	{
		Map(json);
	}

	public override void Map(JSONObject json)
	{
		Damage = JSONUtils.ToJSONInt(json, "damage");
		Cards = JSONUtils.ToJSONIntList(json, "cards");
		Gold = JSONUtils.ToJSONInt(json, "gold");
		ArenaRating = JSONUtils.ToJSONInt(json, "arena_rating");
		TrophyRating = JSONUtils.ToJSONInt(json, "trophy_rating");
		SP = JSONUtils.ToJSONInt(json, "sp");
		// The ?? keeps Items non-null when the items key yields no list, so callers can loop over
		// it without a null check.
		Items = JSONUtils.ToJSONList<ServiceItemData>(json, "items") ?? new List<ServiceItemData>();
	}
}
