using UnityEngine;

/// <summary>
/// Shown after a purchase: names the store's last item and offers to buy it again.
/// </summary>
public class StoreConfirmPurchase : Popup
{
	public StoreController store;

	public override void onShow()
	{
		ServiceStoreItemData item = store.getLastItem();
		if (item != null)
			setTitle(item.Name);
	}

	public void onBuyAgainTapped()
	{
		Managers.Audio.PlaySound(ButtonTappedSound);
		ClosePopup();
		store.BuyAgain();
	}

	public void onDoneTapped()
	{
		Managers.Audio.PlaySound(ButtonTappedSound);
		store.clearLastItem();
		ClosePopup();
	}
}
