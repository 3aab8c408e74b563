using UnityEngine;

/// <summary>
/// Tells the player how many more credits an action needs (SOFT_CURRENCY_REQUESTED).
/// </summary>
public class BuyCoinsPopup : Popup
{
	public void Refresh(int amount)
	{
		messageLabel.text = "You need " + amount.ToString("n0") + " more " + StoreController.SOFT_CURRENCY_NAME + ".";
	}
}
