/*
 * A purchase manager for the web platform that follows the mock manager's flow. RefreshItems
 * requests the "Web" item list, and MapPurchaseIdentifiers converts each service entry into a
 * WarBondData priced from a fixed table. Purchase only confirms that the product exists in _items
 * before broadcasting success. No store or receipt step is involved, and _items must be filled
 * before Purchase is called.
 */
using UnityEngine;
using Tyrant;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Tyrant/Managers/IAP Web Manager")]
public class IAPWebManager : IAPManager, IPurchaseManager
{
	#region properties	
	public bool CanMakePayments { get { return true; } }
	#endregion

	public override void Startup()
	{
		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	public void Purchase(string identifier)
	{
		Debug.Log("attempting fake purchase");
		Hashtable ret = new Hashtable();
		
		WarBondData item = null;
		// If the service list ever holds the same ProductID twice, the first match wins.
		foreach(WarBondData data in _items)
		{
			if(data.ProductID == identifier)
			{
				item = data;
				break;
			}
		}
		
		if (item == null)
		{
			Messenger<string>.Broadcast("IAP_PURCHASE_FAILED", "Unknown item " + identifier);
			return;
		}
		
		Messenger.Broadcast("IAP_PURCHASE_SUCCESS");
	}

	protected override void VerifyPurchase(string platform, string receiptData)
	{
	}

	protected override void VerifyPurchase(string platform, string receiptData, string signature)
	{
	}

	public void RefreshItems()
	{
		GetPurchaseIdentifiers("Web");
	}

	protected override void MapPurchaseIdentifiers(List<ServicePurchaseIdentifierData> identifiers)
	{
		if(identifiers == null)
		{
			Debug.LogWarning("no purchase identifiers");
			return;
		}
		
		// define a custom cost for each item in the table
		Dictionary<string, string> itemCosts = new Dictionary<string, string>();
		itemCosts.Add("com.priletia.tyrant.t5", "$4.99");
		itemCosts.Add("com.priletia.tyrant.t10", "$9.99");
		itemCosts.Add("com.priletia.tyrant.t20", "$19.99");
		itemCosts.Add("com.priletia.tyrant.t50", "$49.99"); 
		itemCosts.Add("com.priletia.tyrant.t60", "$99.99"); 
		itemCosts.Add("com.priletia.tyrant.t70", "$199.99"); 
		
		// map the item data to the warbonds data
		_items = new List<WarBondData>();
		foreach(ServicePurchaseIdentifierData item in identifiers)
		{
			Debug.Log("identifier: " + item.Identifier + ", " + item.Warbonds);
			WarBondData data = new WarBondData();
			data.ProductID = item.Identifier;
			data.WarBondAmount = item.Warbonds;
			data.WarBondIcon = item.Icon;
			data.Discount = item.Discount;
			data.SpecialIcon = item.SpecialIcon;
			data.Hidden = item.Hidden;
			data.EndTime = item.EndTime;
			string cost = "$0.00";
			// Unlisted identifiers keep the "$0.00" default; the t50 product, for example, gets
			// "$49.99".
			if(itemCosts.ContainsKey(item.Identifier)) cost = itemCosts[item.Identifier];
			data.WarBondCost = cost;
			_items.Add(data);
		}
		
		Messenger.Broadcast("IAP_ITEMS_UPDATED");
	}
}
