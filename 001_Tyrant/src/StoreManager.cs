using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The store's items and purchases, the price of rushing a timer, and the forge (running fusion)
/// checks.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Store Manager")]
public class StoreManager : GameManager
{
	// Set from each reply's sc_b, sc_e, hc_f, hc_ph and hc_e (APIResponse). SC_* are the
	// soft-currency base and exponent, for which no caller asks a price; HC_* price a rush.
	public float SC_BASE;
	public float SC_EXP;
	public float HC_FREE;
	public float HC_PER_HOUR;
	public float HC_EXP;

	public List<ServiceStoreItemData> StoreItems = new List<ServiceStoreItemData>();

	protected float _forgeAskedAt = -1000f;

	public override void Startup()
	{
		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	public void Refresh()
	{
		StartCoroutine(Service.getStoreItems(OnStoreDataRetrieved));
	}

	public void OnStoreDataRetrieved(APIResponse response)
	{
		if (response.StoreItems != null) StoreItems = response.StoreItems;
		Messenger.Broadcast("STORE_ITEMS_UPDATED");
	}

	public ServiceStoreItemData GetStoreItem(int itemID)
	{
		return StoreItems.Find(i => i.ItemID == itemID);
	}

	public void BuyStoreItem(ServiceStoreItemData item)
	{
		StartCoroutine(Service.buyStoreItem(item.ItemID, response => Messenger<BuyResponse>.Broadcast("STORE_PURCHASE", (BuyResponse)response)));
	}

	public void removeItem(ServiceStoreItemData item)
	{
		StoreItems.Remove(item);
	}

	/// <summary>
	/// False, with a request for the missing credits, when the player holds fewer than softCost.
	/// </summary>
	public bool canAffordCoins(int softCost)
	{
		if (Managers.Player.Gold >= softCost) return true;

		Messenger<int>.Broadcast("SOFT_CURRENCY_REQUESTED", softCost - Managers.Player.Gold);
		return false;
	}

	/// <summary>
	/// Hard-currency price of finishing a timer now. The last HC_FREE seconds are free; beyond that
	/// the hours left, raised to HC_EXP, cost HC_PER_HOUR each, rounded up:
	/// cost = ceil(HC_PER_HOUR * ((secondsLeft - HC_FREE) / 3600) ^ HC_EXP).
	/// An HC_EXP below 1 makes long timers cheaper per hour; an unset HC_EXP counts as 1.
	/// </summary>
	public int getSpeedUpCost(int secondsLeft)
	{
		double billed = secondsLeft - HC_FREE;
		if (billed <= 0) return 0;

		double exp = HC_EXP > 0 ? HC_EXP : 1.0;
		return (int)System.Math.Ceiling(HC_PER_HOUR * System.Math.Pow(billed / 3600.0, exp));
	}

	public void rushForging()
	{
		StartCoroutine(Service.rushForging(onForgeUpdated));
	}

	/// <summary>
	/// Asks the server to settle a finished fusion. Calls within 10 s of an unanswered request
	/// wait for its reply.
	/// </summary>
	public void updateForge()
	{
		if (Time.realtimeSinceStartup - _forgeAskedAt < 10f) return;
		_forgeAskedAt = Time.realtimeSinceStartup;
		StartCoroutine(Service.updateForge(onForgeUpdated));
	}

	public void checkForForgeItem()
	{
		ServiceUserTaskData task = Managers.Player.taskData;
		if (task != null && task.ForgeItem > 0 && task.ForgeEndTime <= Managers.GameTime.seconds)
		{
			updateForge();
		}
	}

	protected void onForgeUpdated(APIResponse response)
	{
		_forgeAskedAt = -1000f;
		if (!response.Response.Result && !string.IsNullOrEmpty(response.Response.ResultMessage))
		{
			Managers.ScreenMgr.Say(response.Response.ResultMessage);
		}
		Messenger.Broadcast("FUSIONS_UPDATED");
	}
}
