// Part of the game server stand-in: one battle, played out on the server. Each side has a
// commander; the player and the opponent take turns. On its turn a side may put one unit from its
// hand on a free field slot; then each of its units on the field either waits (a new unit waits
// its cost in turns) or hits the enemy unit in its slot, else the enemy commander.
using System.Collections.Generic;
using System.Text.Json.Nodes;

public class Battle
{
	public const int FieldSlots = 8, HandSize = 3, MaxTurns = 120;
	static long nextId = 1;

	public long Id = nextId++;
	public int HostId;
	public int Turn;
	public int Outcome; // 0 running, 1 victory, 2 defeat
	public int DeckId;
	public JsonObject Foe; // the campaign or rival fought
	public bool Pvp;
	public int DamageTaken;
	public JsonObject Rewards;
	public JsonObject Message;
	readonly string[] owners;
	readonly List<JsonObject> cards = new List<JsonObject>();
	readonly JsonArray turns = new JsonArray();

	public Battle(int hostId, int commanderId, List<JsonObject> units, JsonObject foe, bool pvp)
	{
		HostId = hostId;
		Foe = foe;
		Pvp = pvp;
		owners = new string[] { hostId.ToString(), pvp ? J.S(foe, "user_id") : "campaign_" + J.S(foe, "campaign_id") };
		Add(0, commanderId, 1, 0, "commander");
		foreach (JsonObject u in units)
		{
			Add(0, J.I(u, "card_id"), J.I(u, "level"), J.I(u, "unit_index"), "deck");
		}
		JsonNode enemy = foe["enemy"];
		Add(1, J.I(enemy, "commander"), 1, 0, "commander");
		foreach (JsonNode c in enemy["cards"].AsArray())
		{
			Add(1, J.I(c, "card_id"), J.I(c, "level", 1), 0, "deck");
		}
		for (int i = 0; i < HandSize; i++)
		{
			Draw(0);
			Draw(1);
		}
	}

	void Add(int owner, int cardId, int level, int unitIndex, string where)
	{
		int[] s = GameData.Stats(cardId, level) ?? new int[] { 1, 10, 1 };
		cards.Add(new JsonObject
		{
			["card_uid"] = cards.Count + 1, ["card_id"] = cardId, ["level"] = level, ["unit_index"] = unitIndex,
			["owner"] = owner, ["attack"] = where == "commander" ? 0 : s[0], ["health"] = s[1], ["current_health"] = s[1],
			["cost"] = s[2], ["delay"] = 0, ["field_order"] = -1, ["location"] = where
		});
	}

	List<JsonObject> Where(int owner, string location)
	{
		return cards.FindAll(c => J.I(c, "owner") == owner && J.S(c, "location") == location);
	}

	void Draw(int owner)
	{
		List<JsonObject> deck = Where(owner, "deck");
		if (deck.Count > 0) deck[0]["location"] = "hand";
	}

	JsonObject AtSlot(int owner, int slot)
	{
		return Where(owner, "field").Find(c => J.I(c, "field_order") == slot);
	}

	int FreeSlot(int owner, int wanted)
	{
		if (wanted >= 0 && wanted < FieldSlots && AtSlot(owner, wanted) == null) return wanted;
		for (int i = 0; i < FieldSlots; i++)
		{
			if (AtSlot(owner, i) == null) return i;
		}
		return -1;
	}

	// Plays a card from the player's hand, then the opponent's turn; returns the refusal or null.
	public string Play(int uid, int fieldOrder)
	{
		JsonObject card = uid > 0 && uid <= cards.Count ? cards[uid - 1] : null;
		if (Outcome != 0) return "This battle is over.";
		if (card == null || J.I(card, "owner") != 0 || J.S(card, "location") != "hand") return "That unit is not in your hand.";
		int slot = FreeSlot(0, fieldOrder);
		if (slot < 0) return "Every field slot is taken.";
		TakeTurn(0, card, slot);
		if (Outcome == 0) TakeTurn(1, Where(1, "hand").Count > 0 ? Where(1, "hand")[0] : null, FreeSlot(1, -1));
		// With nothing left to play, the remaining turns are fought out at once.
		while (Outcome == 0 && Where(0, "hand").Count == 0 && Turn < MaxTurns)
		{
			TakeTurn(0, null, -1);
			if (Outcome == 0) TakeTurn(1, Where(1, "hand").Count > 0 ? Where(1, "hand")[0] : null, FreeSlot(1, -1));
		}
		if (Outcome == 0 && Turn >= MaxTurns) Outcome = 2;
		return null;
	}

	public void Forfeit()
	{
		if (Outcome == 0) Outcome = 2;
	}

	void TakeTurn(int side, JsonObject card, int slot)
	{
		Turn++;
		JsonArray attacks = new JsonArray();
		if (card != null && slot >= 0)
		{
			card["location"] = "field";
			card["field_order"] = slot;
			card["delay"] = J.I(card, "cost");
		}
		else
		{
			card = null;
		}
		foreach (JsonObject unit in Where(side, "field"))
		{
			if (J.I(unit, "delay") > 0)
			{
				J.Add(unit, "delay", -1);
				continue;
			}
			JsonObject target = AtSlot(1 - side, J.I(unit, "field_order")) ?? Where(1 - side, "commander")[0];
			int damage = System.Math.Min(J.I(unit, "attack"), J.I(target, "current_health"));
			J.Add(target, "current_health", -damage);
			if (side == 1) DamageTaken += damage;
			attacks.Add(new JsonObject { ["source_uid"] = J.I(unit, "card_uid"), ["target_uid"] = J.I(target, "card_uid"), ["damage"] = damage, ["skill"] = string.Empty });
			if (J.I(target, "current_health") > 0) continue;
			if (J.S(target, "location") == "commander")
			{
				Outcome = side == 0 ? 1 : 2;
				break;
			}
			target["location"] = "dead";
		}
		turns.Add(new JsonObject { ["turn"] = Turn, ["owner_id"] = owners[side], ["card_uid"] = card == null ? 0 : J.I(card, "card_uid"), ["field_order"] = card == null ? -1 : slot, ["attacks"] = attacks });
		Draw(side);
	}

	// The battle as the player may see it: the opponent's cards show once they are played.
	public JsonObject ToJson()
	{
		JsonObject map = new JsonObject();
		JsonArray hand = new JsonArray();
		foreach (JsonObject c in cards)
		{
			int owner = J.I(c, "owner");
			string where = J.S(c, "location");
			if (owner == 1 && (where == "deck" || where == "hand")) continue;
			map[J.S(c, "card_uid")] = new JsonObject
			{
				["card_uid"] = J.I(c, "card_uid"), ["card_id"] = J.I(c, "card_id"), ["level"] = J.I(c, "level"),
				["unit_index"] = J.I(c, "unit_index"), ["owner_id"] = owners[owner], ["health"] = J.I(c, "health"),
				["current_health"] = J.I(c, "current_health"), ["field_order"] = J.I(c, "field_order")
			};
			if (owner == 0 && where == "hand") hand.Add(J.I(c, "card_uid"));
		}
		JsonObject b = new JsonObject
		{
			["host_id"] = HostId, ["battle_id"] = Id, ["attacker_id"] = owners[0], ["defender_id"] = owners[1],
			["turn"] = Turn, ["outcome"] = Outcome, ["card_map"] = map, ["hand"] = hand, ["turns"] = turns.DeepClone()
		};
		if (Rewards != null) b["rewards"] = Rewards.DeepClone();
		if (Message != null) b["battle_message"] = Message.DeepClone();
		return b;
	}
}
