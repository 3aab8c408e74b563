using UnityEngine;

/// <summary>
/// Confirms buying a store item. StoreController keeps the item as its last item before opening
/// this, so Buy goes through BuyAgain and Cancel clears it.
/// </summary>
public class StoreInfoPopup : Popup
{
	public tk2dSprite image;
	public tk2dTextMesh costLabel;
	public tk2dSprite costIcon;

	protected StoreController _store;

	public void OpenPopup(StoreController store, ServiceStoreItemData item)
	{
		_store = store;
		setTitle(item.Name);
		Managers.Sprite.SwapSprite(image, TSprite.UI, item.Picture);
		if (!string.IsNullOrEmpty(item.Bundle))
		{
			costLabel.text = Managers.IAP.getBundleCost(item.Bundle);
			costIcon.gameObject.SetActive(false);
		}
		else
		{
			costLabel.text = item.UsesWarBonds ? "" + item.Cost : item.GoldCost.ToString("n0");
			Managers.Sprite.SwapSprite(costIcon, TSprite.UI, item.UsesWarBonds ? "icon_currency_hard" : "icon_currency_soft");
			costIcon.gameObject.SetActive(true);
		}
		OpenPopup();
	}

	public void onBuyTapped()
	{
		Managers.Audio.PlaySound(ButtonTappedSound);
		ClosePopup();
		_store.BuyAgain();
	}

	public void onCancelTapped()
	{
		Managers.Audio.PlaySound(ButtonTappedSound);
		_store.clearLastItem();
		ClosePopup();
	}
}
