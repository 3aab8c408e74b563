/*
 * Abstract base for in-app purchase managers. GetPurchaseIdentifiers runs a service coroutine for
 * a platform, and a successful reply goes to the subclass's MapPurchaseIdentifiers, which in the
 * subclasses here fills _items; a failed reply is only logged. OnReceiptVerified turns a
 * verification reply into an IAP_PURCHASE_SUCCESS or IAP_PURCHASE_FAILED message, along with
 * matching analytics calls.
 */
using UnityEngine;
using Tyrant;
using System.Collections.Generic;

public abstract class IAPManager : GameManager
{
	/// <summary>
	/// Null until a subclass's MapPurchaseIdentifiers assigns it, and each successful mapping
	/// replaces the whole list.
	/// </summary>
	protected List<WarBondData> _items;
	protected bool _isTransactionPending;
	
	public List<WarBondData> Items { get { return _items; } }
	public bool IsTransactionPending { get { return _isTransactionPending; } }

	protected virtual void GetPurchaseIdentifiers(string platform)
	{
		StartCoroutine(Service.GetPurchaseIdentifiers(platform, OnPurchaseIdentifiersRetrieved));
	}
    
	protected virtual void OnPurchaseIdentifiersRetrieved(GetPurchaseIdentifiersResponse response)
	{
		if(response.Response.Result)
		{
			MapPurchaseIdentifiers(response.Identifiers);
		}
		else
		{
			Debug.Log("failed to retrieve purchase identifiers: " + response.Response.ResultMessage);
		}
	}

	protected abstract void MapPurchaseIdentifiers(List<ServicePurchaseIdentifierData> identifiers);
	protected abstract void VerifyPurchase(string platform, string receiptData);
	protected abstract void VerifyPurchase(string platform, string receiptData, string signature);

	protected virtual void OnReceiptVerified(VerifyPurchaseResponse response)
	{
		if(response.Response.Result)
		{
			Messenger.Broadcast("IAP_PURCHASE_SUCCESS");
			Managers.Analytics.SendPaymentEvent(response.gross_amount, response.currency_code);
			Managers.Analytics.SendSimpleAdXEvent(response.product_id, response.quantity_purchased, string.Empty);
			Managers.Analytics.FinishSaleSuccess(response.transaction_id, response.purchase_type, response.hc, response.sc, response.sc2);
		}
		else
		{
			Messenger<string>.Broadcast("IAP_PURCHASE_FAILED", response.Response.ResultMessage);
			Managers.Analytics.FinishSaleFailed(response.Response.ResultMessage);
		}
	}

	public virtual void Reset()
	{
		_isTransactionPending = false;
	}

	/// <summary>
	/// Scans the list in order and returns the cost string of the first item whose ProductID
	/// matches. It returns string.Empty when nothing matches or when _items is still null, for
	/// example before any item list has arrived.
	/// </summary>
	public string getBundleCost(string bundle_id)
	{
		if(Items != null)
		{
			foreach(WarBondData data in Items)
			{
				if(data.ProductID == bundle_id) return data.WarBondCost;
			}
		}
		return string.Empty;
	}
}
