/*
 * Store screen tests, built on helpers shared with other test classes. OpenStore builds the Store
 * scene by hand and waits for the store and IAP data. Sell appends an item to the server's
 * store_items, and CloseStore closes popups, destroys the scene and removes those items again.
 * Tile finds a grid tile by its title. The tests cover buying through the server, tile order and
 * display, refused or diverted purchases, and offers that expire.
 */
using System.Collections.Generic;
using System.Text.Json.Nodes;
using _MessengerCallbacks;
using UnityEngine;
using Xunit;

public class StoreTests
{
	// The Store scene as its scene file would wire it: controller, banner with its grid, the tile template, popups.
	internal static StoreController OpenStore(out GameObject scene, int waitForItem)
	{
		// The scene root stays inactive while it is wired, so no component starts before its
		// references are set. It is switched on only at the end.
		scene = Host.Named("StoreScreen", null);
		scene.SetActive(false);
		GameObject unused = Host.Named("Unused", scene);
		unused.SetActive(false);
		StoreController store = Host.Blank<StoreController>("StoreController", scene);
		StoreGridBox tile = Host.Blank<StoreGridBox>("StoreGridBox", scene);
		UnitInfoPanel panel = Host.Blank<UnitInfoPanel>("InfoPanel", store.newUnitsPopup.gameObject);
		// The objects first referenced by these fields are moved under the inactive Unused object,
		// so they never run. The fields are then pointed at the scene's own controller, store and
		// panel.
		foreach (Component c in new Component[] { tile.storeController, store.storeBanner.store, store.ConfirmPurchase.store, store.newUnitsPopup.infoPanel, panel.controller })
			c.transform.parent = unused.transform;
		tile.storeController = store;
		store.storeBanner.store = store;
		store.ConfirmPurchase.store = store;
		store.newUnitsPopup.infoPanel = panel;
		panel.controller = null;
		tile.gameObject.SetActive(false);
		store.storeBanner.grid.Template = tile;
		// Both grids share the hidden tile as template: the banner lays out 12 columns and the war
		// bond popup 4.
		store.storeBanner.grid.Columns = 12;
		store.WarBondPopup.grid.Template = tile;
		store.WarBondPopup.grid.Columns = 4;
		scene.SetActive(true);
		// Returns only after the given item is in the store data and the IAP items are loaded,
		// plus two frames to draw.
		Game.Until(() => Managers.Store.GetStoreItem(waitForItem) != null && Managers.IAP.Items != null);
		Game.Frames(2);
		return store;
	}

	/// <summary>
	/// Closes popups one per frame until none is open, destroys the scene, then removes each item
	/// by reference from store_items.
	/// </summary>
	internal static void CloseStore(GameObject scene, params JsonObject[] items)
	{
		while (Managers.ScreenMgr.IsPopupOpen)
		{
			Managers.ScreenMgr.CloseActivePopup();
			Game.Frames(1);
		}
		Object.Destroy(scene);
		foreach (JsonObject item in items)
			GameData.Game["store_items"].AsArray().Remove(item);
		Game.Frames(2);
	}

	internal static JsonObject Sell(int id, string name, int gold, int warBonds, int level)
	{
		// Cost mirrors the war bond cost, and uses_war_bonds is 1 only when that cost is above 0.
		// For example, Sell(9301, "Dear", g, 0, 1) is a gold item at factory level 1.
		JsonObject item = new JsonObject { ["item_id"] = id, ["name"] = name, ["picture"] = "p" + id, ["gold_cost"] = gold, ["war_bond_cost"] = warBonds,
			["cost"] = warBonds, ["uses_war_bonds"] = warBonds > 0 ? 1 : 0, ["factory_level_req"] = level };
		GameData.Game["store_items"].AsArray().Add(item);
		return item;
	}

	internal static StoreGridBox Tile(StoreGrid grid, string title)
	{
		foreach (StoreGridBox box in grid.GetComponentsInChildren<StoreGridBox>())
			if (box.titleLabel.text == title) return box;
		return null;
	}

	[Fact]
	public void TappingAnAffordableItemBuysItThroughTheServerAndShowsTheNewUnit()
	{
		Game.Ready();
		int card = Managers.Deck.Inventory[0].CardID;
		JsonObject crate = Sell(9101, "Test Crate", 1, 0, 1);
		// The crate yields one unit of a card the player already owns, so the new units popup has
		// a title to show.
		crate["units"] = new JsonArray(card);
		List<BuyResponse> bought = new List<BuyResponse>();
		Callback<BuyResponse> onBuy = r => bought.Add(r);
		Messenger<BuyResponse>.AddListener("STORE_PURCHASE", onBuy);
		GameObject scene = null;
		try
		{
			StoreController store = OpenStore(out scene, 9101);
			int gold = Managers.Player.Gold, units = Managers.Deck.Inventory.Count;

			Tile(store.storeBanner.grid, "Test Crate").OnTapped();
			Game.Until(() => bought.Count == 1);

			Assert.True(bought[0].Response.Result);
			Assert.Equal(gold - 1, Managers.Player.Gold);
			Assert.Equal(units + 1, Managers.Deck.Inventory.Count);
			Assert.True(store.newUnitsPopup.isOpen());
			Assert.Equal(Managers.Card.getCardName(card), store.newUnitsPopup.titleLabel.text);
			// The no-cards message must not appear, since the crate returns a unit.
			Assert.False(Managers.ScreenMgr.DialogPopup.isOpen() && Managers.ScreenMgr.DialogPopup.messageLabel.text == "Purchase did not return any cards.");
		}
		finally
		{
			Messenger<BuyResponse>.RemoveListener("STORE_PURCHASE", onBuy);
			CloseStore(scene, crate);
		}
	}

	[Fact]
	public void TilesStartWithTheCoinTileThenGoByLevelAndIdWithTheFirstImageAndPrice()
	{
		Game.Ready();
		JsonObject anim = Sell(9201, "Anim", 1500, 7, 1), mesh = Sell(9202, "Mesh", 0, 7, 99), plain = Sell(9203, "Plain", 0, 0, 0);
		anim["anim_picture"] = "spin";
		anim["mesh_name"] = "crate";
		mesh["mesh_name"] = "crate";
		GameObject scene = null;
		try
		{
			StoreController store = OpenStore(out scene, 9201);
			// Tile data in display order. The coin tile (ID 0) comes first, then items by factory
			// level and then by ID, so Plain (level 0) is second and Mesh (level 99) is last.
			List<StoreData> tiles = store.getStoreItems().ConvertAll(d => (StoreData)d);
			StoreData a = tiles.Find(t => t.ItemID == 9201), m = tiles.Find(t => t.ItemID == 9202), p = tiles.Find(t => t.ItemID == 9203);

			Assert.Equal(new object[] { 0, "Get Volt Coins", "voltcoin_package_5" }, new object[] { tiles[0].ItemID, tiles[0].ItemTitle, tiles[0].ItemImage });
			Assert.Equal(1, tiles.IndexOf(p));
			Assert.Equal(tiles.Count - 1, tiles.IndexOf(m));
			for (int i = 1; i < tiles.Count; i++)
				Assert.True(tiles[i - 1].FactoryLevelReq < tiles[i].FactoryLevelReq || (tiles[i - 1].FactoryLevelReq == tiles[i].FactoryLevelReq && tiles[i - 1].ItemID < tiles[i].ItemID));

			// An anim picture wins over a mesh name and a picture, leaving the other two null; a
			// mesh name wins over the picture.
			Assert.Equal(new[] { "spin", null, null }, new[] { a.AnimImage, a.MeshName, a.ItemImage });
			Assert.Equal(new[] { "crate", null }, new[] { m.MeshName, m.ItemImage });
			Assert.Equal("p9203", p.ItemImage);
			// A gold cost is formatted with n0 in the current culture with the soft currency icon,
			// a war bond cost shows as a plain number with the hard icon, and an item with neither
			// has no cost.
			Assert.Equal(new[] { 1500.ToString("n0"), "icon_currency_soft" }, new[] { a.Cost, a.CostIcon });
			Assert.Equal(new[] { "7", "icon_currency_hard" }, new[] { m.Cost, m.CostIcon });
			Assert.Null(p.Cost);

			StoreGridBox shown = Tile(store.storeBanner.grid, "Anim");
			Assert.Equal(1500.ToString("n0"), shown.costLabel.text);
			Assert.True(shown.costIcon.gameObject.activeSelf);
			// Mesh needs factory level 99, so its tile is blacked out.
			Assert.True(Tile(store.storeBanner.grid, "Mesh").blackOut.gameObject.activeSelf);

			// A purchase redraws the tiles, and the animated image of the last drawing goes.
			System.Func<int> spins = () => System.Array.FindAll(store.storeBanner.grid.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("spin")).Length;
			Assert.Equal(1, spins());
			int updates = 0;
			Callback onUpdate = () => updates++;
			Messenger.AddListener("STORE_ITEMS_UPDATED", onUpdate);
			Tile(store.storeBanner.grid, "Plain").OnTapped();
			Game.Until(() => updates > 0);
			Messenger.RemoveListener("STORE_ITEMS_UPDATED", onUpdate);
			Game.Frames(2);
			Assert.Equal(1, spins());
		}
		finally
		{
			CloseStore(scene, anim, mesh, plain);
		}
	}

	[Fact]
	public void ShortFundsBuyNothingAPremiumItemAsksFirstAndTheOutcomeIsSaid()
	{
		Game.Ready();
		Assert.True(Managers.Player.WarBonds >= 1);
		// Dear costs 1000 gold more than the player has, Gem one war bond more, Locked needs
		// factory level 99, and Pack costs 1 gold.
		JsonObject dear = Sell(9301, "Dear", Managers.Player.Gold + 1000, 0, 1), gem = Sell(9302, "Gem", 0, Managers.Player.WarBonds + 1, 1);
		JsonObject locked = Sell(9303, "Locked", 0, 1, 99), pack = Sell(9304, "Pack", 1, 0, 1);
		List<BuyResponse> bought = new List<BuyResponse>();
		Callback<BuyResponse> onBuy = r => bought.Add(r);
		Messenger<BuyResponse>.AddListener("STORE_PURCHASE", onBuy);
		GameObject scene = null;
		try
		{
			StoreController store = OpenStore(out scene, 9301);
			StoreGrid grid = store.storeBanner.grid;
			DialogPopup dialog = Managers.ScreenMgr.DialogPopup;
			int gold = Managers.Player.Gold, warBonds = Managers.Player.WarBonds;

			// Dear cannot be paid for, so tapping it buys nothing; whatever popup it opened is
			// closed.
			Tile(grid, "Dear").OnTapped();
			while (Managers.ScreenMgr.IsPopupOpen) Managers.ScreenMgr.CloseActivePopup();

			// Gem opens the info popup, and buying from there opens the war bond popup instead of
			// a purchase.
			Tile(grid, "Gem").OnTapped();
			Assert.True(store.storeInfoPopup.isOpen());
			store.storeInfoPopup.onBuyTapped();
			Assert.True(store.WarBondPopup.isOpen());
			store.WarBondPopup.ClosePopup();

			// Locked is sent to the server and refused. The dialog shows the reply's message and
			// the war bonds stay the same.
			Tile(grid, "Locked").OnTapped();
			store.storeInfoPopup.onBuyTapped();
			Game.Until(() => bought.Count == 1);
			Assert.False(bought[0].Response.Result);
			Assert.True(dialog.isOpen());
			Assert.Equal(bought[0].Response.ResultMessage, dialog.messageLabel.text);
			Assert.Equal(warBonds, Managers.Player.WarBonds);
			dialog.ClosePopup();

			// The extra frames confirm no second purchase event follows. Pack gives no units, so
			// the no-cards message shows.
			Tile(grid, "Pack").OnTapped();
			Game.Until(() => bought.Count == 2);
			Game.Frames(10);
			Assert.Equal(2, bought.Count);
			Assert.True(bought[1].Response.Result);
			Assert.Equal(gold - 1, Managers.Player.Gold);
			Assert.True(dialog.isOpen());
			Assert.Equal("Purchase did not return any cards.", dialog.messageLabel.text);
		}
		finally
		{
			Messenger<BuyResponse>.RemoveListener("STORE_PURCHASE", onBuy);
			CloseStore(scene, dear, gem, locked, pack);
		}
	}

	[Fact]
	public void ATileHidesOnceItsEndTimeHasPassed()
	{
		Game.Ready();
		JsonObject offer = Sell(9401, "Offer", 1, 0, 1);
		// The offer ends three seconds after GameData.Now, so its tile shows the time-left ribbon
		// and must then hide by itself.
		offer["end_time"] = GameData.Now + 3;
		GameObject scene = null;
		try
		{
			StoreController store = OpenStore(out scene, 9401);
			StoreGridBox tile = Tile(store.storeBanner.grid, "Offer");
			Assert.True(tile.timeLeftRibbon.activeSelf);
			Assert.NotEqual(string.Empty, tile.timeLeftLabel.text);

			Game.Until(() => !tile.gameObject.activeSelf, 10);
		}
		finally
		{
			CloseStore(scene, offer);
		}
	}
}
