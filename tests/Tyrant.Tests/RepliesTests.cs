/*
 * Builds server replies by hand and feeds them to APIResponse. The first test checks that each
 * section lands in its manager or event. The second checks that army sections are held back while
 * the managers are shut down. Reply wraps the given sections in a successful reply that carries
 * the client's own version string. The first test ends with a forced refresh so that later tests
 * see the server's state again.
 */
using System.Collections.Generic;
using System.Linq;
using _MessengerCallbacks;
using UnityEngine;
using Xunit;

public class RepliesTests
{
	/// <summary>
	/// One deck 9 holding unit 99 in slot 0, a bank amount of 5, and 150 collected money; both
	/// tests reuse it.
	/// </summary>
	const string Army = "\"user_decks\":[{\"deck_id\":9,\"name\":\"Test Squad\"}],\"user_units\":[{\"unit_index\":99,\"card_id\":5,\"level\":1,\"deck_id\":9,\"slot_id\":0}],"
		+ "\"user_tasks\":{\"bank_amount\":5,\"last_collect_time\":1},\"collected_money\":150";

	[Fact]
	public void EachSectionOfAReplyReachesItsManager()
	{
		Game.Ready();
		List<int> money = new List<int>();
		List<ServiceCardData> units = null;
		Callback<int> onMoney = m => money.Add(m);
		Callback<List<ServiceCardData>> onUnits = u => units = u;
		Messenger<int>.AddListener("COLLECTED_MONEY", onMoney);
		Messenger<List<ServiceCardData>>.AddListener("NEW_UNITS_RECEIVED", onUnits);
		APIResponse reply;
		try
		{
			// Every section in one reply. The store constants arrive as strings and are read as
			// floats, for example "1.5" becomes 1.5f.
			reply = Reply(Army + ",\"time\":1700000000,\"user_data\":{\"name\":\"Reply Tester\",\"gold\":4321},\"factions\":[{\"id\":7,\"name\":\"Test Legion\"}],"
				+ "\"faction_info\":{\"faction_id\":7},\"faction_config\":{},\"equipment\":[{\"equipment_id\":9,\"rarity\":3}],\"user_inventory\":[{\"item_id\":77,\"num_owned\":5}],"
				+ "\"fusion_recipes\":[{\"fusion_id\":9,\"name\":\"Test Fusion\",\"unit_id\":5}],\"base_upgrades\":[{\"upgrade_id\":2,\"level\":2}],"
				+ "\"active_events\":[{\"event_id\":9,\"name\":\"Test Event\"}],\"locations\":[{\"id\":9,\"name\":\"Test Site\"}],\"current_campaigns\":[{\"campaign_id\":9,\"name\":\"Test Op\"}],"
				+ "\"new_units\":[{\"unit_index\":99,\"card_id\":5}],\"hunting_targets\":[{\"user_id\":\"5\",\"name\":\"Rival\"}],"
				+ "\"sc_b\":\"1.5\",\"sc_e\":\"2\",\"hc_f\":\"30\",\"hc_ph\":\"4\",\"hc_e\":\"0.5\"");
			// A zero collected_money raises no COLLECTED_MONEY event, since money afterwards holds
			// only 150.
			Reply("\"collected_money\":0");
		}
		finally
		{
			Messenger<int>.RemoveListener("COLLECTED_MONEY", onMoney);
			Messenger<List<ServiceCardData>>.RemoveListener("NEW_UNITS_RECEIVED", onUnits);
		}

		// The time section sets the game clock, and the range allows up to 100 seconds of ticking.
		Assert.InRange(Managers.GameTime.seconds, 1700000000L, 1700000100L);
		Assert.Equal("Reply Tester", Managers.Player.PlayerName);
		Assert.Equal(4321, Managers.Player.Gold);
		Assert.Equal("Test Legion", Managers.Faction.getFaction(7).name);
		Assert.Equal(7, Managers.Faction.getMyFactionID());
		// With an empty faction_config, levelReq reads 1.
		Assert.Equal(1, Managers.Faction.levelReq);
		Assert.Equal(3, Managers.Equipment.getEquipmentRarity(9));
		Assert.Equal(5, Managers.Inventory.getNumOwned(77));
		Assert.Equal("Test Fusion", Managers.Fusion.getFusionByID(9).Name);
		Assert.Equal(2, Managers.Upgrade.getUpgradeLevel(2));
		Assert.Equal("Test Event", Managers.Events.ActiveEvents.Single().Name);
		Assert.Equal("Test Site", Managers.Mission.Locations.Single().Name);
		Assert.Equal("Test Op", Managers.Mission.CurrentCampaigns.Single().Name);
		Assert.Equal(9, Managers.Deck.getDecks().Single().DeckID);
		Assert.Equal(99, Managers.Deck.Inventory.Single().UnitIndex);
		Assert.Equal(5, Managers.Player.taskData.BankAmount);
		Assert.Equal(new[] { 1.5f, 2f, 30f, 4f, 0.5f }, new[] { Managers.Store.SC_BASE, Managers.Store.SC_EXP, Managers.Store.HC_FREE, Managers.Store.HC_PER_HOUR, Managers.Store.HC_EXP });
		// Rivals stay on the reply object, and with no match section MatchFound is false.
		Assert.Equal("Rival", ((ServiceRivalData)reply.rivals.Single()).Name);
		Assert.False(reply.MatchFound);
		Assert.Equal(new[] { 150 }, money);
		Assert.Equal(5, units.Single().CardID);

		// The server's own state again.
		Managers.Initialization.ForceRefresh();
		Game.Until(() => Managers.Player.PlayerName != "Reply Tester");
		Game.Until(() => Managers.Deck.getDecks().All(d => d.DeckID != 9));
	}

	[Fact]
	public void DecksUnitsAndTasksWaitForTheManagersToBeReady()
	{
		Game.Ready();
		List<ServiceDeckData> decks = Managers.Deck.getDecks();
		List<ServiceCardData> inventory = Managers.Deck.Inventory;
		ServiceUserTaskData tasks = Managers.Player.taskData;
		int money = 0;
		Callback<int> onMoney = m => money++;
		// Once the deck manager reports Shutdown, the army sections must change nothing.
		Managers.ForceShutdown();
		Game.Until(() => Managers.Deck.Status == TManagerStatus.Shutdown);
		Messenger<int>.AddListener("COLLECTED_MONEY", onMoney);
		try
		{
			Reply(Army);
		}
		finally
		{
			Messenger<int>.RemoveListener("COLLECTED_MONEY", onMoney);
		}

		// Decks are compared by content, while inventory and tasks must be the very same
		// instances. No money event may fire.
		Assert.Equal(decks, Managers.Deck.getDecks());
		Assert.Same(inventory, Managers.Deck.Inventory);
		Assert.Same(tasks, Managers.Player.taskData);
		Assert.Equal(0, money);

		// Started again so that the next test finds a ready base.
		Managers.ForceStartup();
		Game.Until(Game.OnBase);
	}

	static APIResponse Reply(string sections)
	{
		return new APIResponse(new JSONObject("{\"result\":true,\"version\":\"" + Managers.Initialization.Version + "\",\"common_fields\":{}," + sections + "}"));
	}
}
