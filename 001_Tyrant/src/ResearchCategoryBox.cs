using UnityEngine;

/// <summary>
/// A category tab of the research popup with the number of upgrades that can be started in it.
/// Tapping it selects its category in the popup.
/// </summary>
public class ResearchCategoryBox : MonoBehaviour
{
	public int categoryID;
	public HeliUpgradePopup popup;
	public tk2dSlicedSprite background;
	public GameObject countBadge;
	public tk2dTextMesh countLabel;

	void OnEnable()
	{
		Messenger.AddListener("UPGRADES_UPDATED", refresh);
	}

	void OnDisable()
	{
		Messenger.RemoveListener("UPGRADES_UPDATED", refresh);
	}

	public void refresh()
	{
		int available = Managers.Upgrade.getNumAvailableUpgrades(categoryID);
		countBadge.SetActive(available > 0);
		countLabel.text = "" + available;
	}

	public void setSelected(bool selected)
	{
		Managers.Sprite.SwapSprite(background, TSprite.UI, selected ? "button_item_on" : "button_item_off");
		background.Build();
	}

	public void onTapped()
	{
		popup.setCategory(categoryID);
	}
}
