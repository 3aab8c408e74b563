/*
 * Shows either a unit or an equipment item in one place, turning on one child thumbnail and hiding
 * the other.
 */
using UnityEngine;

//Displays Unit, Item, Fusion
public class GeneralThumbnail : SwipeElement
{
	public UnitInfoThumbnail unitThumbnail;
	public EquipmentThumbnail equipmentThumbnail;

	/// <summary>
	/// Shows a specific owned unit by index, while setUnit shows a card type by ID.
	/// </summary>
	public void setUnitByIndex(int unit_index)
	{
		unitThumbnail.Refresh(unit_index);
		unitThumbnail.gameObject.SetActive(true);
		equipmentThumbnail.gameObject.SetActive(false);
	}

	public void setUnit(int unit_id)
	{
		unitThumbnail.LoadCard(new ServiceCardData(unit_id, null));
		unitThumbnail.gameObject.SetActive(true);
		equipmentThumbnail.gameObject.SetActive(false);
	}

	public void setItem(int item_id)
	{
		equipmentThumbnail.Load(item_id);
		unitThumbnail.gameObject.SetActive(false);
		equipmentThumbnail.gameObject.SetActive(true);
	}

	public void setFusion(ServiceFusionData fusion)
	{
		// A unit result wins over an item. With neither ID above 0, nothing changes.
		if (fusion.UnitID > 0)
		{
			setUnit(fusion.UnitID);
		}
		else if (fusion.ItemID > 0)
		{
			setItem(fusion.ItemID);
		}
	}
}
