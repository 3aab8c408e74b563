using UnityEngine;
using Tyrant;
using System.Collections.Generic;
	
public class InventoryManager : GameManager
{
	#region fields
	
	protected Dictionary<int, ServiceInventoryData> inventoryLookup;	
	
	#endregion
	
	#region TManager implementation
	
	public override void Startup()
	{
		_status = TManagerStatus.Started;
	}
	
	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}
	
	#endregion
	
	public void setInventory(List<ServiceInventoryData> data)
	{
		// Rebuilt on every call. A duplicate ItemID makes Add throw, leaving a partial lookup and
		// no INVENTORY_UPDATED.
		inventoryLookup = new Dictionary<int,ServiceInventoryData>();
		foreach (ServiceInventoryData item in data)
		{
			inventoryLookup.Add(item.ItemID, item);
		}
		Messenger.Broadcast("INVENTORY_UPDATED");
	}
	
	// pass in the server ID of the given item
	public int getNumOwned(int item_id)
	{
		// inventoryLookup is null until setInventory runs, so this throws before then.
		if(inventoryLookup.ContainsKey(item_id))
			return inventoryLookup[item_id].NumOwned;
		
		return 0;
	}
	
	// number of items of type owned by the player which are currently used
	public int getNumUsed(int item_id)
	{
		// Counts deck cards with this EquipmentID. It is independent of the owned count.
		int total = 0;
		foreach(ServiceCardData card in Managers.Deck.Inventory)
		{
			if(card.EquipmentID == item_id ) ++total;
		}
		return total;
	}
}
