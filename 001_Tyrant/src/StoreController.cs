/*
 * Builds the store's tile list from the items held by Managers.Store, routes taps into purchase
 * flows, and reacts to store messages. Awake subscribes five Messenger listeners, builds the list
 * at once, then asks the IAP and Store managers to refresh. OnDestroy removes the same five
 * listeners. BuyStoreItem, BuyAgain and the popup accessors share _lastPromoItem. Start adds a
 * LocalTimer that calls checkForForgeItem at an interval of 5.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Tyrant;
using Tyrant.Data;
using Tyrant.Utils;
using LitJson;

[AddComponentMenu("Tyrant/Store/Store Controller")]
public class StoreController : MonoBehaviour {

	public const string SOFT_CURRENCY_NAME = "Credits";
	public const string HARD_CURRENCY_NAME = "Volt Coins";

	public StoreBanner storeBanner;

	public NewUnitPopup newUnitsPopup;
	
	public StoreInfoPopup storeInfoPopup;
	
	public GachaPopup gachaPopup;
    	
	public BuyWarBondPopup WarBondPopup;
	
	public BuyCoinsPopup buyCoinsPopup;
	
	public AudioClip ButtonTapSound;
	
	public StoreConfirmPurchase ConfirmPurchase;
	
	public tk2dTextMesh cardCountLabel;
	public tk2dTextMesh wbLabel;
	
	/// <summary>
	/// Created in Start. It calls checkForForgeItem by method name, so renaming that method breaks
	/// the timer.
	/// </summary>
	protected LocalTimer storeTimer;

	/// <summary>
	/// Set on every BuyStoreItem call, confirmed or not, so BuyAgain repeats whatever the player
	/// last chose.
	/// </summary>
	protected ServiceStoreItemData _lastPromoItem;

	/// <summary>
	/// Rebuilt from scratch on each OnItemsUpdated. The first entry added is always the fixed "Get
	/// Volt Coins" tile, whose ItemID stays 0; StoreGridBox.OnTapped turns that into
	/// AddWarBondsTapped.
	/// </summary>
	protected List<DataObject> items;
	
	private void Awake() {
		// Each subscription here must be matched in OnDestroy, or the Messenger keeps calling a
		// destroyed component.
		Messenger<BuyResponse>.AddListener("STORE_PURCHASE", this.OnPurchase);
		Messenger.AddListener("STORE_ITEMS_UPDATED", this.OnItemsUpdated);
		
		Messenger<List<ServiceCardData>>.AddListener("NEW_UNITS_RECEIVED", this.onNewUnitsReceived);
		Messenger<int>.AddListener("PREMIUM_CURRENCY_REQUESTED", this.onWarBondsNeeded);
		Messenger<int>.AddListener("SOFT_CURRENCY_REQUESTED", this.AddResources);
	
		// instantiate items
		this.OnItemsUpdated();
		
		Managers.IAP.RefreshItems();
		Managers.Store.Refresh();
	}
	
	private void Start() {
		
		Managers.Tutorial.SendEvent("nav", "store");
		Managers.Tutorial.SendEvent("inCombat", "0");
		
		storeTimer = gameObject.AddComponent<LocalTimer>();
		storeTimer.Interval = 5;
		storeTimer.NotifyMethod = "checkForForgeItem";
	}
	
	private void OnDestroy() {
		Messenger<BuyResponse>.RemoveListener("STORE_PURCHASE", this.OnPurchase);
		Messenger.RemoveListener("STORE_ITEMS_UPDATED", this.OnItemsUpdated);
		
		Messenger<List<ServiceCardData>>.RemoveListener("NEW_UNITS_RECEIVED", this.onNewUnitsReceived);
		Messenger<int>.RemoveListener("PREMIUM_CURRENCY_REQUESTED", this.onWarBondsNeeded);
		Messenger<int>.RemoveListener("SOFT_CURRENCY_REQUESTED", this.AddResources);
	}
	
	/// <summary>
	/// A true Result goes to the success path; otherwise the server's ResultMessage is shown to the
	/// player.
	/// </summary>
	private void OnPurchase(BuyResponse response) {
		if (response.Response.Result) {
			Debug.Log("buy success, with message: " + response.Response.ResultMessage);
			// if a purchase is complete, issue a popup to let the user know
			OnSuccessPromoItem(response);
			
		} else {
			// if the purchase fails, display why
			Managers.ScreenMgr.Say("Purchase failed", response.Response.ResultMessage);
		}
	}

    /// <summary>
    /// The cards themselves are shown by onNewUnitsReceived. This only warns when none came back
    /// and, if the response carries store items, passes it to Managers.Store to reload its data.
    /// </summary>
    protected void OnSuccessPack(BuyResponse response)
    {
        // new units show in the new-unit popup (NEW_UNITS_RECEIVED)
        if (response.NewCards == null || response.NewCards.Count == 0)
            Managers.ScreenMgr.Say("Purchase did not return any cards.");
    	
    	// refresh the data in the store
    	if(response.StoreItems != null) {
    		Managers.Store.OnStoreDataRetrieved(response);
    	}
    	
    	
    }

	protected void OnSuccessPromoItem(BuyResponse response) {
		OnSuccessPack(response);
	}
	
	private void OnItemsUpdated() {
		
		items = new List<DataObject>();
		
		StoreData thisItem = new StoreData();
		thisItem.ItemTitle = "Get Volt Coins";
		thisItem.ItemImage = "voltcoin_package_5";
		thisItem.Cost = string.Empty;
		thisItem.CostIcon = string.Empty;
		items.Add(thisItem);
		
		
		// Only one image field is set, in the order animation, web picture, mesh, then static
		// Picture. StoreGridBox checks them in the same order.
		foreach(ServiceStoreItemData item in Managers.Store.StoreItems) {
			
			
			thisItem = new StoreData();
			thisItem.ItemTitle = item.Name;
			
			if(!string.IsNullOrEmpty(item.AnimPicture)) {
				thisItem.AnimImage = item.AnimPicture;
			} else if(!string.IsNullOrEmpty(item.WebPicture)) {
				thisItem.WebImage = item.WebPicture;
			} else if(!string.IsNullOrEmpty(item.MeshName)) {
				thisItem.MeshName = item.MeshName;
			} else {
				thisItem.ItemImage = item.Picture;
			}			

			// Cost comes from gold first, then war bonds, then the IAP bundle price; if none
			// applies, Cost stays unset. For example, a GoldCost of 12500 formats with "n0" as
			// 12,500 under an English culture.
			if(item.GoldCost > 0) {
				thisItem.Cost = string.Empty + item.GoldCost.ToString("n0");
				thisItem.CostIcon = "icon_currency_soft";
			} else if(item.WarBondCost > 0) {
				thisItem.Cost = string.Empty + item.WarBondCost;
				thisItem.CostIcon = "icon_currency_hard";
			} else if(!string.IsNullOrEmpty(item.Bundle)) {
				thisItem.Cost = string.Empty + Managers.IAP.getBundleCost(item.Bundle);
				thisItem.CostIcon = string.Empty;
			}
			
			thisItem.FactoryLevelReq = item.FactoryLevelReq;
			thisItem.ItemID = item.ItemID;
			thisItem.DiscountString = item.Discount;
			thisItem.EndTime = item.EndTime;
			thisItem.Bundle = item.Bundle;			
			items.Add(thisItem);
		}
		
		// Sorts ascending by FactoryLevelReq, then by ItemID. For example, (req 1, id 9) comes
		// before (req 2, id 5). The fixed tile, at 0/0, leads unless an item has lower values.
		items.Sort(delegate(DataObject a, DataObject b){
			int upgradeTreeLevel = Managers.Upgrade.getUpgradeLevel(UpgradeType.PlayerTree);
			
			StoreData sa = (StoreData)a;
			StoreData sb = (StoreData)b;
			
			if(sa.FactoryLevelReq > sb.FactoryLevelReq) {
				return 1;
			} else if(sa.FactoryLevelReq < sb.FactoryLevelReq) {
				return -1;
			} else if(sa.ItemID > sb.ItemID) {
				return 1;
			} else if(sa.ItemID < sb.ItemID) {
				return -1;
			}
			return 0;
		});
		
		// Broadcast after sorting so listeners calling getStoreItems read the ordered list.
		Messenger.Broadcast("STORE_ITEMS_REFRESHED");
	}
	
	public List<DataObject> getStoreItems() {
		return items;
	}
	
	// start the purchase stream for war bonds
	public void AddWarBondsTapped() {
		Managers.Audio.PlaySound(ButtonTapSound);
		AddWarBonds(0);
	}
	
	protected void AddWarBonds(int minWarBondsNeeded) {
		minWarBondsNeeded -= Managers.Player.WarBonds;
		
		Managers.ScreenMgr.Open(WarBondPopup);

	}
	/// <summary>
	/// Opens the coin popup and hands it the requested amount.
	/// </summary>
	protected void AddResources(int amount) {
		Managers.ScreenMgr.Open(buyCoinsPopup);
		buyCoinsPopup.Refresh(amount);
	}
	
	// buy an item
	public void BuyStoreItem(int itemID) {
		ServiceStoreItemData ssid = Managers.Store.GetStoreItem(itemID);
		// War bond items and real-money bundles go through a confirmation popup first; gold items
		// are bought directly.
		BuyStoreItem(ssid, ssid.UsesWarBonds || (!string.IsNullOrEmpty(ssid.Bundle)));
	}
	
	
	/// <summary>
	/// With confirm, opens the gacha popup when gachaData is present, otherwise the info popup,
	/// passing this controller. Without confirm, a bundle is sent to IAP, removed locally and the
	/// list rebuilt at once. A war bond item the player can't afford opens the war bond popup.
	/// Anything else goes to Managers.Store.BuyStoreItem.
	/// </summary>
	public void BuyStoreItem(ServiceStoreItemData item, bool confirm) {
		_lastPromoItem = item;
		
		if(confirm) {


			if(item.gachaData == null) {
				storeInfoPopup.OpenPopup(this, item);
			} else {
				gachaPopup.OpenPopup(this, item);
			}

		} else {
		
			if(item.Bundle != null && item.Bundle.Length > 0) {
				Managers.IAP.Purchase(item.Bundle);
				Managers.Store.removeItem(item);
				OnItemsUpdated();
				
			} else {
			
				// VerifyFunds compares the player's WarBonds with item.Cost. For example, 40 held
				// against a cost of 50 fails, so AddWarBonds(50) runs.
				if(item.UsesWarBonds && !this.VerifyFunds(item.Cost)) {
					AddWarBonds(item.Cost);
				} else if(!item.UsesWarBonds && !Managers.Store.canAffordCoins(item.GoldCost)) {
			
				} else {
					Managers.Store.BuyStoreItem(item);
				}
			}
		}
		
	}
	
	public void onWarBondsNeeded(int wbNeeded) {
		AddWarBonds(wbNeeded);
	}
	
	
	
	public void BuyAgain() {
		if(_lastPromoItem != null) {
			BuyStoreItem(_lastPromoItem, false);
		}
	}
	
	public void clearLastItem() {
		_lastPromoItem = null;
	}
	
	public ServiceStoreItemData getLastItem() {
		return _lastPromoItem;
	}
	
	
	protected bool VerifyFunds(int warBondPrice) {
		return Managers.Player.WarBonds >= warBondPrice;
	}
	
	public void onNewUnitsReceived(List<ServiceCardData> newUnits) {
		// Only the first card in the list is shown.
		newUnitsPopup.OpenPopupWithCard(newUnits[0]);
	}
	
	public void checkForForgeItem() {
		Managers.Store.checkForForgeItem();
	}
}
