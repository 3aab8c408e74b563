// Part of the game server stand-in: one player's account and state, kept in memory.
using System.Text.Json.Nodes;

public class User
{
	public int Id;
	public string Password;
	public JsonObject State;
	public Battle Battle;

	public JsonNode Data { get { return State["user_data"]; } }
	public JsonNode Tasks { get { return State["user_tasks"]; } }
	public JsonArray Units { get { return State["user_units"].AsArray(); } }

	public JsonObject Unit(int unitIndex)
	{
		return J.Find(State["user_units"], "unit_index", unitIndex);
	}

	public int UpgradeLevel(int upgradeId)
	{
		return J.I(J.Find(State["base_upgrades"], "upgrade_id", upgradeId), "level");
	}

	// The level definition of an upgrade, or null when that level does not exist.
	public static JsonObject UpgradeLevelDef(int upgradeId, int level)
	{
		JsonObject def = GameData.Get("upgrades_data", "upgrade_id", upgradeId);
		return def == null ? null : J.Find(def["levels"], "level", level);
	}

	public int Count(string stat)
	{
		return J.I(State["stats"], stat);
	}

	public void CountUp(string stat)
	{
		J.Add(State["stats"], stat, 1);
	}

	// Adds a new unit of the card and returns it.
	public JsonObject AddUnit(int cardId)
	{
		int index = 1;
		foreach (JsonNode u in Units) index = System.Math.Max(index, J.I(u, "unit_index") + 1);
		JsonObject unit = new JsonObject { ["unit_index"] = index, ["card_id"] = cardId, ["level"] = 1, ["equipment_id"] = 0, ["deck_id"] = 0, ["slot_id"] = -1 };
		Units.Add(unit);
		return unit;
	}

	public bool Spend(string currency, int amount)
	{
		if (J.L(Data, currency) < amount) return false;
		J.Add(Data, currency, -amount);
		return true;
	}

	public void AddItem(int itemId, int count)
	{
		JsonObject item = J.Find(State["user_inventory"], "item_id", itemId);
		if (item == null)
		{
			J.Arr(State, "user_inventory").Add(new JsonObject { ["item_id"] = itemId, ["num_owned"] = count });
		}
		else
		{
			J.Add(item, "num_owned", count);
		}
	}

	public void AddXP(int xp)
	{
		J.Add(Data, "xp", xp);
		JsonArray levels = GameData.Game["levels"].AsArray();
		while (J.I(Data, "level") < levels.Count && J.L(Data, "xp") >= (long)levels[J.I(Data, "level")])
		{
			J.Add(Data, "level", 1);
		}
	}
}
