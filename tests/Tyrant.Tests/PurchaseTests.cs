/*
 * Checks that the in-app purchase managers price products from the game data's identifier list. A
 * purchase, mock or web, must report success without changing the server's premium currency. Offer
 * appends an entry to the shared identifiers array, and each test removes that entry in finally.
 * WarBondsOnServer forces a store refresh and waits for its reply, so the count it reads is the
 * server's. The second test walks the same purchase through a store bundle tile and the coin
 * package popup.
 */
using System.Collections.Generic;
using System.Text.Json.Nodes;
using _MessengerCallbacks;
using UnityEngine;
using Xunit;

public class PurchaseTests
{
	/// <summary>
	/// The returned object is the very instance added, so the caller can remove it afterwards.
	/// </summary>
	static JsonObject Offer(string platform, string id, int warBonds)
	{
		JsonObject offer = new JsonObject { ["platform"] = platform, ["identifier"] = id, ["warbonds"] = warBonds, ["icon"] = "voltcoin_package_2",
			["discount"] = "", ["special_icon"] = "star", ["hidden"] = false, ["end_time"] = 0 };
		GameData.Game["identifiers"].AsArray().Add(offer);
		return offer;
	}

	// A reply from the server brings the player's premium currency as the server's state holds it.
	static int WarBondsOnServer()
	{
		// The counter rises on STORE_ITEMS_UPDATED after Refresh. The listener is removed once one
		// update has arrived.
		int updates = 0;
		Callback onUpdate = () => updates++;
		Messenger.AddListener("STORE_ITEMS_UPDATED", onUpdate);
		Managers.Store.Refresh();
		Game.Until(() => updates > 0);
		Messenger.RemoveListener("STORE_ITEMS_UPDATED", onUpdate);
		return Managers.Player.WarBonds;
	}

	[Fact]
	public void RefreshItemsPricesTheServersIdentifiersAndAPurchaseGrantsNothing()
	{
		GameObject managers = Game.Ready();
		JsonObject ios = Offer("iOS", "com.priletia.tyrant.t10", 120), web = Offer("Web", "com.priletia.tyrant.t20", 250);
		int updated = 0, failed = 0, succeeded = 0;
		Callback onUpdated = () => updated++, onSucceeded = () => succeeded++;
		Callback<string> onFailed = message => failed++;
		Messenger.AddListener("IAP_ITEMS_UPDATED", onUpdated);
		Messenger<string>.AddListener("IAP_PURCHASE_FAILED", onFailed);
		Messenger.AddListener("IAP_PURCHASE_SUCCESS", onSucceeded);
		try
		{
			int warBonds = WarBondsOnServer();
			// Each case gives the manager component on the booted object, the product id, its
			// expected price and its coin amount. Each case's product must be among that manager's
			// items.
			foreach (object[] c in new[] { new object[] { managers.GetComponent<IAPMockManager>(), "com.priletia.tyrant.t10", "$9.99", 120 },
				new object[] { managers.GetComponent<IAPWebManager>(), "com.priletia.tyrant.t20", "$19.99", 250 } })
			{
				IPurchaseManager iap = (IPurchaseManager)c[0];
				string id = (string)c[1];
				// Counters restart for each case, and Until waits for exactly one update.
				updated = failed = succeeded = 0;
				iap.RefreshItems();
				Game.Until(() => updated == 1);

				WarBondData item = iap.Items.Find(i => i.ProductID == id);
				Assert.Equal(new object[] { c[2], c[3], "voltcoin_package_2", "star" }, new object[] { item.WarBondCost, item.WarBondAmount, item.WarBondIcon, item.SpecialIcon });
				// Items whose id lacks the shared prefix carry a $0.00 cost.
				Assert.All(iap.Items.FindAll(i => !i.ProductID.StartsWith("com.priletia.tyrant.")), i => Assert.Equal("$0.00", i.WarBondCost));
				Assert.Equal(c[2], iap.getBundleCost(id));
				// An unknown product has an empty cost, and buying it raises one failure and no
				// success.
				Assert.Equal(string.Empty, iap.getBundleCost("com.priletia.tyrant.none"));

				iap.Purchase("com.priletia.tyrant.none");
				Assert.Equal(new[] { 1, 0 }, new[] { failed, succeeded });
				// The known product succeeds once, yet the server's count is unchanged.
				iap.Purchase(id);
				Assert.Equal(1, succeeded);
				Assert.Equal(warBonds, WarBondsOnServer());
			}
		}
		finally
		{
			Messenger.RemoveListener("IAP_ITEMS_UPDATED", onUpdated);
			Messenger<string>.RemoveListener("IAP_PURCHASE_FAILED", onFailed);
			Messenger.RemoveListener("IAP_PURCHASE_SUCCESS", onSucceeded);
			// The same instances are removed so the shared game data returns to how it was.
			GameData.Game["identifiers"].AsArray().Remove(ios);
			GameData.Game["identifiers"].AsArray().Remove(web);
		}
	}

	[Fact]
	public void BuyingABundleOrACoinPackageInTheStoreGrantsNoCurrency()
	{
		Game.Ready();
		JsonObject offer = Offer("iOS", "com.priletia.tyrant.t10", 120);
		JsonObject bundle = StoreTests.Sell(9501, "Bundle", 0, 0, 1);
		// The bundle field ties store item 9501 to the offer's product, so its cost comes from the
		// IAP items.
		bundle["bundle"] = "com.priletia.tyrant.t10";
		int succeeded = 0;
		Callback onSucceeded = () => succeeded++;
		Messenger.AddListener("IAP_PURCHASE_SUCCESS", onSucceeded);
		GameObject scene = null;
		try
		{
			int updated = 0;
			Callback onUpdated = () => updated++;
			Messenger.AddListener("IAP_ITEMS_UPDATED", onUpdated);
			// Items are refreshed first so that the bundle can be priced at $9.99.
			Managers.IAP.RefreshItems();
			Game.Until(() => updated > 0);
			Messenger.RemoveListener("IAP_ITEMS_UPDATED", onUpdated);
			int warBonds = WarBondsOnServer();
			StoreController store = StoreTests.OpenStore(out scene, 9501);

			StoreData data = (StoreData)store.getStoreItems().Find(d => ((StoreData)d).ItemID == 9501);
			// A bundle shows the product price and no currency icon.
			Assert.Equal(new[] { "$9.99", "" }, new[] { data.Cost, data.CostIcon });
			StoreGridBox tile = StoreTests.Tile(store.storeBanner.grid, "Bundle");
			Assert.Equal("$9.99", tile.costLabel.text);
			Assert.False(tile.costIcon.gameObject.activeSelf);

			tile.OnTapped();
			Assert.True(store.storeInfoPopup.isOpen());
			Assert.Equal("$9.99", store.storeInfoPopup.costLabel.text);
			store.storeInfoPopup.onBuyTapped();
			Assert.Equal(1, succeeded);
			// Once bought, the bundle is gone from the store's list.
			Assert.DoesNotContain(store.getStoreItems(), d => ((StoreData)d).ItemID == 9501);
			Assert.Equal(warBonds, WarBondsOnServer());

			StoreTests.Tile(store.storeBanner.grid, "Get Volt Coins").OnTapped();
			Assert.True(store.WarBondPopup.isOpen());
			Game.Frames(1);
			// The package tile is found by its label, the offer's coin amount of 120.
			StoreGridBox package = StoreTests.Tile(store.WarBondPopup.grid, "120");
			Assert.Equal("$9.99", package.costLabel.text);
			package.OnTapped();
			Assert.Equal(2, succeeded);
			// Buying a package closes the coin popup and still leaves the server's count
			// unchanged.
			Assert.False(store.WarBondPopup.isOpen());
			Assert.Equal(warBonds, WarBondsOnServer());
		}
		finally
		{
			Messenger.RemoveListener("IAP_PURCHASE_SUCCESS", onSucceeded);
			GameData.Game["identifiers"].AsArray().Remove(offer);
			StoreTests.CloseStore(scene, bundle);
		}
	}
}
