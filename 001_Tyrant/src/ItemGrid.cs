using UnityEngine;
using System.Collections.Generic;
using Tyrant.Utils;

/// <summary>
/// The item rewards of a battle, one EquipmentBox cell per item.
/// </summary>
public class ItemGrid : PagedGrid
{
	public void loadItems(List<ServiceItemData> items)
	{
		RefreshData(DataObject.convertDataList<ServiceItemData>(items));
		ForceUpdate();
	}
}
