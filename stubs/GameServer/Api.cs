// Part of the game server stand-in: applies each message's arguments to the sender's state and
// builds the reply from that state. A refused message answers result false with the reason.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

public class Api
{
	static readonly HashSet<string> Light = new HashSet<string> { "getVersionNumber", "setDeviceToken", "logEvent", "getPurchaseIdentifiers", "verifyPurchase" };
	readonly Dictionary<int, User> users = new Dictionary<int, User>();
	readonly Dictionary<string, User> kongLinks = new Dictionary<string, User>();
	readonly long startTime = GameData.Now;

	public string Handle(string message, Dictionary<string, string> f)
	{
		JsonObject r = new JsonObject();
		string err = null;
		User u;
		users.TryGetValue(Int(f, "user_id"), out u);
		if (u != null && (!f.ContainsKey("password") || f["password"] != u.Password)) u = null;
		// A Kongregate user is linked to the first account that sends its kong_id; another account
		// asking for its account with that kong_id is offered the linked one.
		if (u != null && f.ContainsKey("kong_id") && !kongLinks.TryAdd(f["kong_id"], u) && kongLinks[f["kong_id"]] != u && message == "getUserAccount")
		{
			u = kongLinks[f["kong_id"]];
			r["new_user"] = u.Id.ToString();
			r["new_password"] = u.Password;
			r["platform_link"] = "Kongregate";
		}
		if (message == "getUserAccount" && u == null)
		{
			u = NewUser(r);
		}
		else if (u == null && message != "logEvent" && message != "getVersionNumber")
		{
			err = "Your account was not found. Please restart the game.";
		}
		if (u != null) Tick(u);
		if (err == null) err = Run(message, u, f, r);
		if (u != null) Tick(u);
		r["result"] = err == null;
		r["message"] = err ?? string.Empty;
		r["version"] = J.S(GameData.Game, "version");
		if (u != null && !Light.Contains(message)) AddPlayer(u, r);
		return r.ToJsonString();
	}

	static int Int(Dictionary<string, string> f, string key)
	{
		int v;
		return f.ContainsKey(key) && int.TryParse(f[key], out v) ? v : 0;
	}

	User NewUser(JsonObject r)
	{
		User u = new User { Id = users.Count + 1, Password = Guid.NewGuid().ToString("N").Substring(0, 12), State = (JsonObject)GameData.NewPlayer.DeepClone() };
		users[u.Id] = u;
		u.Data["name"] = "Commander " + u.Id;
		u.Data["stamina_time"] = GameData.Now;
		u.Tasks["last_collect_time"] = GameData.Now;
		r["new_user"] = u.Id.ToString();
		r["new_password"] = u.Password;
		r["new_install"] = 1;
		return u;
	}

	string Run(string message, User u, Dictionary<string, string> f, JsonObject r)
	{
		long now = GameData.Now;
		JsonNode d = u == null ? null : u.Data, t = u == null ? null : u.Tasks, c = GameData.Config;
		switch (message)
		{
			case "getUserAccount":
				JsonObject cards = new JsonObject();
				foreach (JsonNode unit in u.Units)
				{
					JsonObject e = (JsonObject)(cards[J.S(unit, "card_id")] ??= new JsonObject { ["card_id"] = J.I(unit, "card_id"), ["quantity"] = 0 });
					J.Add(e, "quantity", 1);
				}
				r["user_cards"] = cards;
				r["platform_link"] ??= string.Empty;
				r["new_name"] = J.S(d, "name");
				return null;
			case "initGame":
			case "updateGame":
				AddStatic(u, r);
				return null;
			case "getVersionNumber":
				return null;
			case "setDeviceToken":
				d["device_token"] = f.GetValueOrDefault("device_token", string.Empty);
				return null;
			case "logEvent":
				if (u != null) u.CountUp("events_logged");
				// The analytics store is not here: the event and its properties go to the log.
				string logged = "event logged:";
				foreach (KeyValuePair<string, string> p in f)
				{
					if (p.Key != "password" && p.Key != "kong_vars") logged += " " + p.Key + "=" + p.Value;
				}
				Console.WriteLine(logged);
				return null;
			case "getPurchaseIdentifiers":
				JsonArray ids = new JsonArray();
				foreach (JsonNode p in GameData.Game["identifiers"].AsArray())
				{
					if (J.S(p, "platform") == f.GetValueOrDefault("platform")) ids.Add(p.DeepClone());
				}
				r["identifiers"] = ids;
				return null;
			case "verifyPurchase":
				// No payment service is reachable from here, so no receipt can be confirmed.
				return "The purchase could not be verified.";
			case "setUserFlag":
				string flag = f.GetValueOrDefault("flag", string.Empty);
				if (flag != "sound_setting" && flag != "music_setting" && flag != "tutorial_setting") return "Unknown setting.";
				d[flag] = Int(f, "value");
				return null;
			case "setCurrency":
				if (f.ContainsKey("tokens")) d["war_bonds"] = Int(f, "tokens");
				if (f.ContainsKey("money")) d["gold"] = Int(f, "money");
				if (f.ContainsKey("salvage")) d["salvage_points"] = Int(f, "salvage");
				return null;
			case "resetDailyBonus":
				d["daily_bonus_time"] = 0;
				return null;
			case "completeAchievement":
				return CompleteAchievement(u, Int(f, "achievement_id"));
			case "startUpgrade":
				return StartUpgrade(u, Int(f, "upgrade_id"), now);
			case "rushUpgrade":
				return Rush(u, t, "base_upgrade_index", "base_upgrade_end_time", "No research is running.");
			case "rushUpgrading":
				return Rush(u, t, "unit_upgrade_index", "unit_upgrade_end_time", "No unit is being upgraded.");
			case "rushForging":
				return Rush(u, t, "forge_item", "forge_end_time", "No fusion is running.") ?? FinishForge(u, r);
			case "updateForge":
				if (J.I(t, "forge_item") == 0) return "No fusion is running.";
				if (J.L(t, "forge_end_time") > now) return "The fusion is not finished yet.";
				return FinishForge(u, r);
			case "collectMoney":
				int amount = BankAmount(u, now);
				if (amount <= 0) return "The generator is empty.";
				J.Add(d, "gold", amount);
				t["bank_amount"] = 0;
				t["last_collect_time"] = now;
				u.CountUp("collections");
				r["collected_money"] = amount;
				return null;
			case "rushStamina":
				if (J.I(d, "stamina") >= J.I(d, "max_stamina")) return "Your stamina is already full.";
				if (!u.Spend("war_bonds", J.I(c, "stamina_rush_cost"))) return "Not enough Volt Coins.";
				d["stamina"] = J.I(d, "max_stamina");
				return null;
			case "rushRepairs":
				JsonObject deck = J.Find(u.State["user_decks"], "deck_id", Int(f, "deck_id"));
				if (deck == null) return "That squad does not exist.";
				return Rush(u, deck, "deck_id", "repair_end_time", "That squad is not being repaired.");
			case "startFusion":
				return StartFusion(u, Int(f, "fusion_id"), f.GetValueOrDefault("unit_indices", string.Empty), now);
			case "equipItem":
			case "unequipItem":
				return Equip(u, Int(f, "unit_index"), message == "equipItem" ? Int(f, "equipment_id") : 0);
			case "joinFaction":
				JsonObject faction = GameData.Get("factions", "id", Int(f, "faction_id"));
				if (faction == null) return "That faction does not exist.";
				if (J.I(d, "faction_id") > 0) return "Leave your faction first.";
				if (J.I(d, "level") < J.I(GameData.Game["faction_config"], "level_req", 1)) return "Your level is too low to join a faction.";
				d["faction_id"] = J.I(faction, "id");
				return null;
			case "leaveFaction":
				if (J.I(d, "faction_id") == 0) return "You are not in a faction.";
				d["faction_id"] = 0;
				return null;
			case "getStoreItems":
				AddStore(r, now);
				return null;
			case "buyStoreItem":
				return Buy(u, Int(f, "item_id"), r, now);
			case "addCardToDeck":
				return AddToDeck(u, Int(f, "deck_id"), Int(f, "unit_index"), Int(f, "slot_id"));
			case "removeCardFromDeck":
				JsonObject removed = u.Unit(Int(f, "unit_index"));
				if (removed == null) return "You do not own that unit.";
				if (J.I(removed, "deck_id") == 0) return "That unit is not in a squad.";
				removed["deck_id"] = 0;
				removed["slot_id"] = -1;
				return null;
			case "setActiveDeck":
				if (J.Find(u.State["user_decks"], "deck_id", Int(f, "deck_id")) == null) return "That squad does not exist.";
				d["current_deck_id"] = Int(f, "deck_id");
				return null;
			case "startCampaign":
				JsonObject campaign = GameData.Get("campaigns", "campaign_id", Int(f, "campaign_id"));
				if (campaign == null || !Unlocked(u, campaign)) return "That mission is not available.";
				return StartBattle(u, campaign, false, r);
			case "startHunting":
			case "startRevenge":
				JsonObject rival = J.Find(GameData.Game["rivals"], "user_id", f.GetValueOrDefault("target_id", string.Empty));
				if (rival == null) return "That player was not found.";
				return StartBattle(u, rival, true, r);
			case "playCard":
			case "getBattleResults":
			case "forfeitBattle":
				Battle b = u.Battle;
				if (b == null || b.Id != Int(f, "battle_id") || b.HostId != Int(f, "host_id")) return "That battle was not found.";
				string refused = message == "playCard" ? b.Play(Int(f, "card_uid"), f.ContainsKey("field_order") ? Int(f, "field_order") : -1) : null;
				if (message == "forfeitBattle") b.Forfeit();
				if (b.Outcome != 0 && b.Rewards == null) EndBattle(u, b, now);
				r["battle_data"] = b.ToJson();
				return refused;
		}
		return "Unknown message: " + message;
	}

	// Finishes the timers that have run out and refills stamina over time.
	void Tick(User u)
	{
		long now = GameData.Now;
		JsonNode t = u.Tasks, d = u.Data;
		int id = J.I(t, "base_upgrade_index");
		if (id > 0 && J.L(t, "base_upgrade_end_time") <= now)
		{
			JsonObject up = J.Find(u.State["base_upgrades"], "upgrade_id", id);
			if (up == null) J.Arr(u.State, "base_upgrades").Add(up = new JsonObject { ["upgrade_id"] = id, ["level"] = 0 });
			J.Add(up, "level", 1);
			t["base_upgrade_index"] = 0;
			t["base_upgrade_end_time"] = 0;
			u.CountUp("upgrades");
		}
		JsonObject unit = u.Unit(J.I(t, "unit_upgrade_index"));
		if (unit != null && J.L(t, "unit_upgrade_end_time") <= now)
		{
			J.Add(unit, "level", 1);
			t["unit_upgrade_index"] = 0;
		}
		int every = J.I(GameData.Config, "stamina_seconds");
		long gained = (now - J.L(d, "stamina_time")) / every;
		if (J.I(d, "stamina") >= J.I(d, "max_stamina")) d["stamina_time"] = now;
		else if (gained > 0)
		{
			d["stamina"] = Math.Min(J.L(d, "max_stamina"), J.L(d, "stamina") + gained);
			J.Add(d, "stamina_time", gained * every);
		}
		JsonArray decks = J.Arr(u.State, "user_decks");
		int squads = J.I(User.UpgradeLevelDef(4, u.UpgradeLevel(4)), "num_squads", 1);
		for (int i = decks.Count + 1; i <= squads; i++)
		{
			decks.Add(new JsonObject { ["deck_id"] = i, ["name"] = "Squad " + i, ["repair_start_time"] = 0, ["repair_end_time"] = 0 });
		}
	}

	// Pays the speed-up price of a running timer and ends it now.
	string Rush(User u, JsonNode task, string idKey, string endKey, string none)
	{
		long left = J.L(task, endKey) - GameData.Now;
		if (J.I(task, idKey) == 0 || left <= 0) return none;
		if (!u.Spend("war_bonds", GameData.SpeedUpCost(left))) return "Not enough Volt Coins.";
		task[endKey] = GameData.Now;
		return null;
	}

	int BankAmount(User u, long now)
	{
		JsonObject level = User.UpgradeLevelDef(2, u.UpgradeLevel(2));
		long made = (now - J.L(u.Tasks, "last_collect_time")) * J.I(level, "money_per_hour") / 3600;
		return (int)Math.Min(J.L(u.Tasks, "bank_amount") + made, J.I(level, "bank_cap"));
	}

	string CompleteAchievement(User u, int id)
	{
		JsonObject a = GameData.Get("achievements", "achievement_id", id);
		if (a == null) return "That achievement does not exist.";
		if (Listed(u, "claimed", id)) return "That achievement was already completed.";
		if (u.Count(J.S(a, "stat")) < J.I(a, "max_progress")) return "That achievement is not complete yet.";
		J.Arr(u.State, "claimed").Add(id);
		J.Add(u.Data, "gold", J.I(a, "reward_gold"));
		return null;
	}

	static bool Listed(User u, string list, int id)
	{
		foreach (JsonNode n in J.Arr(u.State, list))
		{
			if ((int)n == id) return true;
		}
		return false;
	}

	string StartUpgrade(User u, int id, long now)
	{
		if (GameData.Get("upgrades_data", "upgrade_id", id) == null) return "That research does not exist.";
		if (J.I(u.Tasks, "base_upgrade_index") > 0) return "Another research is already running.";
		JsonObject next = User.UpgradeLevelDef(id, u.UpgradeLevel(id) + 1);
		if (next == null) return "That research is complete.";
		if (J.I(u.Data, "level") < J.I(next, "player_level_req")) return "Your level is too low for this research.";
		if (J.I(u.Data, "trophy_rating") < J.I(next, "rating_req")) return "Your dominance is too low for this research.";
		if (!u.Spend("gold", J.I(next, "soft_cost"))) return "Not enough credits.";
		u.Tasks["base_upgrade_index"] = id;
		u.Tasks["base_upgrade_end_time"] = now + J.L(next, "build_time");
		return null;
	}

	string StartFusion(User u, int id, string indices, long now)
	{
		JsonObject fusion = GameData.Get("fusion_recipes", "fusion_id", id);
		if (fusion == null) return "That fusion does not exist.";
		if (J.I(u.Tasks, "forge_item") > 0) return "The forge is busy.";
		if (!Researched(u, fusion)) return "That fusion has not been researched.";
		List<JsonObject> units = new List<JsonObject>();
		foreach (string s in indices.Split(',', StringSplitOptions.RemoveEmptyEntries))
		{
			JsonObject unit = u.Unit(int.Parse(s));
			if (unit == null || units.Contains(unit)) return "You do not own those units.";
			units.Add(unit);
		}
		List<int> needed = new List<int>();
		foreach (JsonNode n in fusion["card_requirements"].AsArray()) needed.Add((int)n);
		foreach (JsonObject unit in units)
		{
			if (!needed.Remove(J.I(unit, "card_id"))) return "Those units do not fit this fusion.";
		}
		if (needed.Count > 0) return "The fusion needs more units.";
		foreach (JsonNode item in fusion["item_requirements"].AsArray())
		{
			if (J.I(J.Find(u.State["user_inventory"], "item_id", J.I(item, "item_id")), "num_owned") < J.I(item, "quantity")) return "You do not have the items this fusion needs.";
		}
		foreach (JsonNode item in fusion["item_requirements"].AsArray()) u.AddItem(J.I(item, "item_id"), -J.I(item, "quantity"));
		foreach (JsonObject unit in units) u.Units.Remove(unit);
		u.Tasks["forge_item"] = id;
		u.Tasks["forge_start_time"] = now;
		u.Tasks["forge_end_time"] = now + J.L(fusion, "fuse_time");
		return null;
	}

	string FinishForge(User u, JsonObject r)
	{
		JsonObject fusion = GameData.Get("fusion_recipes", "fusion_id", J.I(u.Tasks, "forge_item"));
		JsonArray made = new JsonArray();
		for (int i = 0; i < J.I(fusion, "number", 1); i++)
		{
			if (J.I(fusion, "unit_id") > 0) made.Add(u.AddUnit(J.I(fusion, "unit_id")).DeepClone());
		}
		if (J.I(fusion, "item_id") > 0) u.AddItem(J.I(fusion, "item_id"), J.I(fusion, "number", 1));
		if (made.Count > 0) r["new_units"] = made;
		u.Tasks["forge_item"] = 0;
		u.Tasks["forge_start_time"] = 0;
		u.Tasks["forge_end_time"] = 0;
		u.CountUp("fusions");
		return null;
	}

	static bool Researched(User u, JsonNode fusion)
	{
		return J.I(fusion, "upgrade_id") == 0 || u.UpgradeLevel(J.I(fusion, "upgrade_id")) > 0;
	}

	string Equip(User u, int unitIndex, int equipmentId)
	{
		JsonObject unit = u.Unit(unitIndex);
		if (unit == null) return "You do not own that unit.";
		if (equipmentId == 0)
		{
			if (J.I(unit, "equipment_id") == 0) return "That unit has nothing equipped.";
		}
		else
		{
			if (GameData.Get("equipment", "equipment_id", equipmentId) == null) return "That equipment does not exist.";
			int used = 0;
			foreach (JsonNode other in u.Units)
			{
				if (J.I(other, "equipment_id") == equipmentId && other != unit) used++;
			}
			if (J.I(J.Find(u.State["user_inventory"], "item_id", equipmentId), "num_owned") <= used) return "You have none of that equipment left.";
		}
		unit["equipment_id"] = equipmentId;
		return null;
	}

	string Buy(User u, int id, JsonObject r, long now)
	{
		JsonObject item = GameData.Get("store_items", "item_id", id);
		if (item == null || (J.L(item, "end_time") > 0 && J.L(item, "end_time") < now)) return "That item is not for sale.";
		// Items with a bundle are paid through the platform's billing, which this server cannot confirm.
		if (J.S(item, "bundle").Length > 0) return "That item is sold through the app store.";
		if (u.UpgradeLevel(1) < J.I(item, "factory_level_req")) return "Upgrade your factory to buy this item.";
		bool hard = J.L(item, "uses_war_bonds") > 0;
		if (!u.Spend(hard ? "war_bonds" : "gold", J.I(item, hard ? "war_bond_cost" : "gold_cost"))) return hard ? "Not enough Volt Coins." : "Not enough credits.";
		JsonArray made = new JsonArray();
		foreach (JsonNode card in J.Arr(item, "units")) made.Add(u.AddUnit((int)card).DeepClone());
		foreach (JsonNode it in J.Arr(item, "items")) u.AddItem(J.I(it, "item_id"), J.I(it, "quantity"));
		J.Add(u.Data, "gold", J.I(item, "gold"));
		if (made.Count > 0) r["new_units"] = made;
		r["max_stamina"] = J.I(u.Data, "max_stamina");
		AddStore(r, now);
		return null;
	}

	string AddToDeck(User u, int deckId, int unitIndex, int slot)
	{
		JsonObject unit = u.Unit(unitIndex);
		int max = J.I(GameData.Config, "max_deck_cards");
		if (unit == null) return "You do not own that unit.";
		if (J.Find(u.State["user_decks"], "deck_id", deckId) == null) return "That squad is not available.";
		if (slot >= max) return "That squad slot does not exist.";
		int count = 0;
		foreach (JsonNode other in u.Units)
		{
			if (other == unit || J.I(other, "deck_id") != deckId) continue;
			count++;
			// A unit already in the wanted slot goes back to the reserves.
			if (slot >= 0 && J.I(other, "slot_id") == slot)
			{
				other["deck_id"] = 0;
				other["slot_id"] = -1;
				count--;
			}
		}
		if (count >= max) return "That squad is full.";
		unit["deck_id"] = deckId;
		unit["slot_id"] = slot;
		return null;
	}

	bool Unlocked(User u, JsonNode campaign)
	{
		int before = J.I(campaign, "requires");
		return before == 0 || J.I(u.State["campaign_progress"], before.ToString()) > 0;
	}

	string StartBattle(User u, JsonObject foe, bool pvp, JsonObject r)
	{
		if (u.Battle != null && u.Battle.Outcome == 0) return "Finish your current battle first.";
		int deckId = J.I(u.Data, "current_deck_id");
		JsonObject deck = J.Find(u.State["user_decks"], "deck_id", deckId);
		if (deck == null) return "Choose a squad first.";
		if (J.L(deck, "repair_end_time") > GameData.Now) return "Your squad is being repaired.";
		List<JsonObject> units = new List<JsonObject>();
		foreach (JsonNode unit in u.Units)
		{
			if (J.I(unit, "deck_id") == deckId) units.Add(unit.AsObject());
		}
		units.Sort((a, b) => J.I(a, "slot_id") - J.I(b, "slot_id"));
		if (units.Count == 0) return "Your squad has no units.";
		int cost = J.I(foe, "stamina", 1);
		if (!u.Spend("stamina", cost)) return "Not enough stamina.";
		u.Battle = new Battle(u.Id, J.I(u.Data, "commander_id"), units, foe, pvp) { DeckId = deckId };
		r["battle_data"] = u.Battle.ToJson();
		return null;
	}

	// Pays the outcome of a finished battle: rewards on victory, repairs for the damage taken.
	void EndBattle(User u, Battle b, long now)
	{
		bool won = b.Outcome == 1;
		int gold = won ? J.I(b.Foe, "reward_gold") : 0, xp = won ? J.I(b.Foe, "reward_xp") : 0;
		int rating = b.Pvp ? (won ? 10 : -5) : 0;
		J.Add(u.Data, "gold", gold);
		J.Add(u.Data, "trophy_rating", rating);
		u.AddXP(xp);
		if (won)
		{
			u.CountUp("wins");
			if (!b.Pvp) J.Add(u.State["campaign_progress"], J.S(b.Foe, "campaign_id"), 1);
		}
		b.Rewards = new JsonObject { ["damage"] = b.DamageTaken, ["cards"] = new JsonArray(), ["gold"] = gold, ["arena_rating"] = 0, ["trophy_rating"] = rating, ["sp"] = xp, ["items"] = new JsonArray() };
		if (!won) b.Message = new JsonObject { ["message"] = "Your squad was defeated. Strengthen it in the squad bay.", ["button_label"] = "Squad Bay", ["type"] = 1 };
		JsonObject deck = J.Find(u.State["user_decks"], "deck_id", b.DeckId);
		if (deck != null && b.DamageTaken > 0)
		{
			deck["repair_start_time"] = now;
			deck["repair_end_time"] = now + b.DamageTaken * J.L(GameData.Config, "repair_seconds_per_damage");
		}
	}

	void AddStore(JsonObject r, long now)
	{
		JsonArray items = new JsonArray();
		foreach (JsonNode item in GameData.Game["store_items"].AsArray())
		{
			if (J.L(item, "end_time") == 0 || J.L(item, "end_time") > now) items.Add(item.DeepClone());
		}
		r["store_items"] = items;
		r["store_banner"] = items.Count > 0 ? items[0].DeepClone() : new JsonObject();
	}

	void AddStatic(User u, JsonObject r)
	{
		foreach (string key in new[] { "upgrades_data", "equipment", "factions", "faction_levels", "faction_config", "locations", "latest_client_version", "itunes_app_id", "ua_app_id", "ua_app_secret", "tutorial_file", "asset_bundles", "sc_b", "sc_e", "hc_f", "hc_ph", "hc_e" })
		{
			if (GameData.Game[key] != null) r[key] = GameData.Game[key].DeepClone();
			else if (GameData.Config[key] != null) r[key] = GameData.Config[key].DeepClone();
		}
		JsonArray events = new JsonArray();
		foreach (JsonNode e in GameData.Game["events"].AsArray())
		{
			JsonObject ev = (JsonObject)e.DeepClone();
			ev["start_time"] = startTime;
			ev["end_time"] = startTime + J.L(e, "duration");
			events.Add(ev);
		}
		r["active_events"] = events;
		JsonArray rivals = new JsonArray();
		foreach (JsonNode rival in GameData.Game["rivals"].AsArray())
		{
			rivals.Add(new JsonObject { ["user_id"] = J.S(rival, "user_id"), ["name"] = J.S(rival, "name"), ["level"] = J.I(rival, "level"), ["trophy_rating"] = J.I(rival, "trophy_rating") });
		}
		r["hunting_targets"] = rivals;
		r["battle_reports"] = new JsonArray();
	}

	// The player's own sections, sent with every full reply.
	void AddPlayer(User u, JsonObject r)
	{
		long now = GameData.Now;
		JsonObject d = (JsonObject)u.Data.DeepClone();
		JsonArray levels = GameData.Game["levels"].AsArray();
		int level = J.I(d, "level");
		d["base_xp"] = levels[level - 1].DeepClone();
		d["next_xp"] = levels[Math.Min(level, levels.Count - 1)].DeepClone();
		d["user_id"] = u.Id.ToString();
		r["time"] = now;
		r["user_data"] = d;
		JsonObject tasks = (JsonObject)u.Tasks.DeepClone();
		tasks["bank_amount"] = BankAmount(u, now);
		tasks["last_collect_time"] = now;
		r["user_tasks"] = tasks;
		r["user_units"] = u.State["user_units"].DeepClone();
		r["user_decks"] = u.State["user_decks"].DeepClone();
		r["base_upgrades"] = u.State["base_upgrades"].DeepClone();
		r["user_inventory"] = u.State["user_inventory"].DeepClone();
		JsonArray fusions = new JsonArray();
		foreach (JsonNode fu in GameData.Game["fusion_recipes"].AsArray())
		{
			JsonObject copy = (JsonObject)fu.DeepClone();
			copy["is_researched"] = Researched(u, fu);
			fusions.Add(copy);
		}
		r["fusion_recipes"] = fusions;
		JsonArray campaigns = new JsonArray();
		foreach (JsonNode ca in GameData.Game["campaigns"].AsArray())
		{
			if (!Unlocked(u, ca)) continue;
			JsonObject copy = (JsonObject)ca.DeepClone();
			copy.Remove("enemy");
			copy["max_progress"] = J.I(ca, "max_progress", 1);
			copy["progress"] = Math.Min(J.I(u.State["campaign_progress"], J.S(ca, "campaign_id")), J.I(ca, "max_progress", 1));
			campaigns.Add(copy);
		}
		r["current_campaigns"] = campaigns;
		// Open achievements, and the ones completed since the last reply.
		JsonArray achievements = new JsonArray(), completed = new JsonArray();
		foreach (JsonNode a in GameData.Game["achievements"].AsArray())
		{
			int id = J.I(a, "achievement_id");
			if (Listed(u, "claimed", id)) continue;
			JsonObject copy = (JsonObject)a.DeepClone();
			copy["progress"] = Math.Min(u.Count(J.S(a, "stat")), J.I(a, "max_progress"));
			achievements.Add(copy);
			if (J.I(copy, "progress") < J.I(a, "max_progress") || Listed(u, "announced", id)) continue;
			J.Arr(u.State, "announced").Add(id);
			completed.Add(copy.DeepClone());
		}
		r["user_achievements"] = achievements;
		r["completed_achievements"] = completed;
		int factionId = J.I(d, "faction_id");
		JsonObject faction = GameData.Get("factions", "id", factionId);
		if (faction != null) r["faction"] = new JsonObject { ["id"] = factionId, ["name"] = J.S(faction, "name") };
		r["faction_info"] = new JsonObject { ["faction_id"] = factionId, ["num_members"] = J.I(faction, "members") + (faction == null ? 0 : 1), ["total_rating"] = J.I(faction, "rating") + (faction == null ? 0 : J.I(d, "trophy_rating")) };
		r["common_fields"] = new JsonObject { ["player_level"] = level, ["gold"] = J.I(d, "gold"), ["war_bonds"] = J.I(d, "war_bonds"), ["faction_id"] = factionId };
	}
}
