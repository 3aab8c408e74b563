using UnityEngine;

/// <summary>
/// The store's purchase confirmation (StoreController.ConfirmPurchase); nothing opens it.
/// </summary>
public class StoreConfirmPurchase : Popup
{
	public StoreController store;
}
