// Part of the game server stand-in: the static game data (data/game.json), the new player's
// starting state (data/player.json) and the card stats read from the same cards XML that the game loads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using System.Xml.Linq;

public static class GameData
{
	public static JsonObject Game;
	public static JsonObject NewPlayer;
	// card id -> level -> { attack, health, cost }
	public static Dictionary<int, Dictionary<int, int[]>> Cards = new Dictionary<int, Dictionary<int, int[]>>();

	public static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }
	public static JsonNode Config { get { return Game["config"]; } }

	public static void Load(string dir)
	{
		Game = JsonNode.Parse(File.ReadAllText(Path.Combine(dir, "game.json"))).AsObject();
		NewPlayer = JsonNode.Parse(File.ReadAllText(Path.Combine(dir, "player.json"))).AsObject();
		XElement root = XDocument.Load(Path.Combine(dir, "assets", "cards.xml")).Root;
		foreach (XElement unit in root.Elements("card"))
		{
			Dictionary<int, int[]> levels = new Dictionary<int, int[]>();
			foreach (XElement up in unit.Elements("level"))
			{
				levels[Int(up, "level")] = new int[] { Int(up, "attack"), Int(up, "health"), Int(up, "cost") };
			}
			Cards[Int(unit, "id")] = levels;
		}
	}

	static int Int(XElement e, string name)
	{
		XElement c = e.Element(name);
		return c == null ? 0 : int.Parse(c.Value.Trim());
	}

	// { attack, health, cost } of a card at a level (the highest level defined when above it).
	public static int[] Stats(int cardId, int level)
	{
		Dictionary<int, int[]> levels;
		if (!Cards.TryGetValue(cardId, out levels) || levels.Count == 0) return null;
		int best = -1;
		foreach (int l in levels.Keys)
		{
			if (l <= level && l > best) best = l;
		}
		return best < 0 ? levels[new List<int>(levels.Keys)[0]] : levels[best];
	}

	public static JsonObject Get(string table, string key, long id)
	{
		return J.Find(Game[table], key, id);
	}

	// Premium-currency cost of finishing a timer now, as the game's StoreManager works it out:
	// the last hc_f seconds are free, the hours beyond cost hc_ph each, raised to hc_e.
	public static int SpeedUpCost(long secondsLeft)
	{
		double billed = secondsLeft - Num("hc_f"), exp = Num("hc_e");
		if (billed <= 0) return 0;
		return (int)Math.Ceiling(Num("hc_ph") * Math.Pow(billed / 3600.0, exp > 0 ? exp : 1.0));
	}

	static double Num(string key)
	{
		return double.Parse(J.S(Config, key), System.Globalization.CultureInfo.InvariantCulture);
	}
}
