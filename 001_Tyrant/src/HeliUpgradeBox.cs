/*
 * Shows one upgrade in a scrolling list with one of three visuals: an equipment item, a special
 * unit card, or the upgrade image with a heli thumbnail. It then tints a label by whether the next
 * level can be bought. The background is highlighted when the popup's selected upgrade is this
 * one, and tapping opens that upgrade's info.
 */
using UnityEngine;
using Tyrant.Utils;

public class HeliUpgradeBox : SwipeElement
{
	public tk2dSprite upgradeImage;
	public tk2dTextMesh nameLabel;
	public HeliUpgradePopup upgradePopup;
	public ProgressBar progressBar;
	public tk2dTextMesh completeLabel;
	public tk2dSprite skillImage;
	public HomeBaseController controller;
	public GameObject readyAnimation;
	public GameObject heliThumbnail;
	public UnitInfoThumbnail unitThumbnail;
	public EquipmentThumbnail equipmentThumbnail;

	private int progress;
	private int maxProgress;

	private ServiceUpgradeDefinition upgradeDefinition = null;

	void clearMesh()
	{
	}


	public override void UpdateElement(int index, DataObject data)
	{
		_index = index;
		upgradeDefinition = data as ServiceUpgradeDefinition;
		tk2dTextMesh label = nameLabel;

		// All visuals start hidden, so a reused element shows only the branch picked below.
		unitThumbnail.gameObject.SetActive(false);
		heliThumbnail.gameObject.SetActive(false);
		upgradeImage.gameObject.SetActive(false);
		skillImage.gameObject.SetActive(false);
		equipmentThumbnail.gameObject.SetActive(false);

		if (upgradeDefinition.EquipmentID > 0)
		{
			// The colour below goes to the equipment thumbnail's label for this upgrade only.
			label = equipmentThumbnail.nameLabel;
			equipmentThumbnail.gameObject.SetActive(true);
			equipmentThumbnail.Load(upgradeDefinition.EquipmentID);
			
		}
		else if (upgradeDefinition.Card > 0)
		{
			//Show special unit
			unitThumbnail.gameObject.SetActive(true);
			ServiceCardData card = new ServiceCardData(upgradeDefinition.Card, null);
			unitThumbnail.LoadCard(card);
		}
		else
		{

			upgradeImage.gameObject.SetActive(true);
			heliThumbnail.gameObject.SetActive(true);
			Managers.Sprite.SwapSprite(upgradeImage, TSprite.UI, upgradeDefinition.Image);


			upgradeImage.transform.localScale = Vector3.one;
			// Only this branch writes the name text. The other branches leave nameLabel's text as
			// it was.
			nameLabel.text = upgradeDefinition.Name;
			
		}

		tk2dSlicedSprite background = GetComponent<tk2dSlicedSprite>();
		if (background != null)
		{
			if (upgradePopup.getUpgradeID() == upgradeDefinition.UpgradeID)
			{
				Managers.Sprite.SwapSprite(background, TSprite.UI, "button_item_on");
			}
			else
			{
				Managers.Sprite.SwapSprite(background, TSprite.UI, "button_item_off");
			}
			background.Build();
		}

		// Level checks look one level past the current one: at level 2, the player-level and
		// rating requirements of level 3 decide the colour.
		int current_level = Managers.Upgrade.getUpgradeLevel(upgradeDefinition.UpgradeID);
		ServiceUpgradeLevelDefinition nextlevel = upgradeDefinition.getLevel(current_level + 1);

		// No definition for the next level gives gray and no ready animation.
		if (nextlevel == null)
		{
			label.color = Color.gray;
			readyAnimation.gameObject.SetActive(false);
		} 
		else if (nextlevel.PlayerLevelReq > Managers.Player.Level || nextlevel.RatingReq > Managers.Player.TrophyRating) 
		{
			label.color = Color.red;
			readyAnimation.gameObject.SetActive(false);
		}
		else
		{
			label.color = Color.white;
			// Even when requirements are met, the ready animation stays off while an upgrade is in
			// progress.
			readyAnimation.gameObject.SetActive(Managers.Upgrade.isUpgrading() == false);
		}
		
	}

	string getMeshName()
	{
		// IDs not listed fall back to the same name as ID 2.
		switch (upgradeDefinition.UpgradeID)
		{
			case  2:
				return "money_generator_1";
			case 6:
				return "repair_1";
			case 5:
				return "command_1";
			case 4: 
				return "squadbay_1";
			case 1:
				return "store_1";
		}
		return "money_generator_1";
	}

	public void OnTappedButton()
	{
		controller.openUpgradeInfo(upgradeDefinition.UpgradeID);
	}
	
    

}
