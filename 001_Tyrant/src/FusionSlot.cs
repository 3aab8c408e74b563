/*
 * Shows one fusion ingredient: a placeholder for a required card, an owned unit picked for it, or
 * a required item with its owned count. unit_index and item_id tell onTapSlot whether to open the
 * unit popup or the item tooltip. Picking a unit broadcasts FUSION_SLOTS_UPDATED, so the popup
 * rechecks its lock.
 */
using UnityEngine;

public class FusionSlot : MonoBehaviour
{
	public GeneralThumbnail thumbnail;
	public tk2dTextMesh nameLabel;
	public SelectUnitPopup selectUnitPopup;
	public HomeBaseController baseController;
	public GameObject lockSprite;

	protected int component_index;
	protected int unit_index;
	protected int item_id;

	protected TooltipButton tooltip;

	public void setComponentIndex(int component_index)
	{
		this.component_index = component_index;
	}

	public int getUnitIndex()
	{
		return unit_index;
	}

	public void setUnit(int unit_index)
	{
		item_id = 0;
		ServiceCardData data = Managers.Deck.getCard(unit_index);
		nameLabel.gameObject.SetActive(false);
		thumbnail.setUnitByIndex(unit_index);
		lockSprite.SetActive(false);
		this.unit_index = unit_index;
		gameObject.SetActive(true);

	}

	public void setCardRequirement(int card_id, int level)
	{
		// Resets the pick, so the slot counts as empty until setUnit runs.
		unit_index = 0;
		item_id = 0;
		ServiceCardData card = new ServiceCardData(card_id, null);
		card.Level = level;
		nameLabel.gameObject.SetActive(false);
		thumbnail.setUnit(card_id);
		lockSprite.SetActive(true);
		gameObject.SetActive(true);
	}

	public void setItemRequirement(int item_id, int number)
	{
		unit_index = 0;
		this.item_id = item_id;

		int total = Managers.Inventory.getNumOwned(item_id);
		thumbnail.setItem(item_id);
		nameLabel.gameObject.SetActive(true);
		// Example: 3 owned out of 5 needed shows 3/5 in red.
		nameLabel.text = string.Empty + total + "/" + number;
		nameLabel.color = total >= number ? Color.green : Color.red;
		lockSprite.SetActive(false);
		gameObject.SetActive(true);
		updateTooltip();
	}

	public void clear()
	{
		// Zeroing unit_index frees the unit for the default picks of other slots.
		unit_index = 0;
		gameObject.SetActive(false);
	}



	public void onTapSlot()
	{
		if (unit_index > 0)
		{
			baseController.openUnitPopup(unit_index);
		}
		else if (item_id > 0)
		{
			tooltip.onTapTooltip();
		}

	}

	protected void updateTooltip()
	{
		// The tooltip component is added once, then refreshed for each item.
		if (tooltip == null)
		{
			tooltip = gameObject.AddComponent<TooltipButton>();
		}

		ServiceEquipmentData equipment = Managers.Equipment.getEquipmentByID(item_id);
		tooltip.iconName = equipment.Image;
		tooltip.name = equipment.Name;
		tooltip.desc = "Found from defeating enemy rivals";
		tooltip.scale = 0.5f;
	}

	public void onUnitSelected()
	{
		setUnit(selectUnitPopup.getUnitIndex());
		Messenger.Broadcast("FUSION_SLOTS_UPDATED");
	}
}
