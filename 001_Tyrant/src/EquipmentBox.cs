using UnityEngine;
using Tyrant.Utils;

/// <summary>
/// Grid cell for one piece of equipment: an owned item in EquipmentGrid (tapping selects it in
/// the EquipmentPopup) or a reward item with its quantity in ItemGrid.
/// </summary>
public class EquipmentBox : SwipeElement
{
	public EquipmentThumbnail thumbnail;
	public tk2dTextMesh countLabel;
	public EquipmentPopup equipmentPopup;

	protected int _equipmentID;

	public override void UpdateElement(int index, DataObject data)
	{
		_index = index;
		ServiceItemData item = data as ServiceItemData;
		int count;
		if (item != null)
		{
			_equipmentID = item.itemID;
			count = item.quantity;
		}
		else
		{
			_equipmentID = ((ServiceEquipmentData)data).EquipmentID;
			count = Managers.Inventory.getNumOwned(_equipmentID);
		}
		thumbnail.Load(_equipmentID);
		countLabel.text = "x" + count;
	}

	// Reward cells have no popup to select in.
	public override void OnTapped()
	{
		if (equipmentPopup != null)
			equipmentPopup.selectItem(_equipmentID);
	}
}
