using UnityEngine;
using System.Collections.Generic;
using Tyrant.Utils;

/// <summary>
/// The war bond packages for sale. Tapping a package tile (STORE_WB_ITEM_SELECTED) starts its
/// purchase with the purchase manager and closes the popup.
/// </summary>
public class BuyWarBondPopup : Popup
{
	public StoreGrid grid;

	void OnEnable()
	{
		Messenger<WarBondData>.AddListener("STORE_WB_ITEM_SELECTED", onItemSelected);
	}

	void OnDisable()
	{
		Messenger<WarBondData>.RemoveListener("STORE_WB_ITEM_SELECTED", onItemSelected);
	}

	public override void onShow()
	{
		List<DataObject> items = new List<DataObject>();
		foreach (WarBondData item in Managers.IAP.Items)
			items.Add(item);
		grid.SetData(items);
	}

	public void onItemSelected(WarBondData item)
	{
		Managers.IAP.Purchase(item.ProductID);
		ClosePopup();
	}
}
