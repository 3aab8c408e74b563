using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The equipment definitions, and equipping a unit through the server.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Equipment Manager")]
public class EquipmentManager : GameManager
{
	protected List<ServiceEquipmentData> _equipment = new List<ServiceEquipmentData>();

	public override void Startup()
	{
		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	public void setEquipmentData(List<ServiceEquipmentData> equipment)
	{
		_equipment = equipment;
		Messenger.Broadcast("EQUIPMENT_UPDATED");
	}

	public List<ServiceEquipmentData> getEquipmentData()
	{
		return _equipment;
	}

	public ServiceEquipmentData getEquipmentByID(int equipmentID)
	{
		return _equipment.Find(e => e.EquipmentID == equipmentID);
	}

	public int getEquipmentRarity(int equipmentID)
	{
		ServiceEquipmentData e = getEquipmentByID(equipmentID);
		return e != null ? e.Rarity : 0;
	}

	/// <summary>
	/// True when the unit already carries the item, or when a copy is free and the item suits
	/// the unit's card types (an item listing none suits every unit).
	/// </summary>
	public bool canEquipItem(int unitIndex, int equipmentID)
	{
		ServiceCardData unit = Managers.Deck.getCard(unitIndex);
		ServiceEquipmentData item = getEquipmentByID(equipmentID);
		if (unit == null || item == null) return false;
		if (unit.EquipmentID == equipmentID) return true;
		if (Managers.Inventory.getNumOwned(equipmentID) <= Managers.Inventory.getNumUsed(equipmentID)) return false;
		if (item.CardTypes.Count == 0) return true;

		Tyrant.Data.Card card = Managers.Card.GetCardByID(unit.CardID);
		return card != null && card.CardTypes != null && card.CardTypes.Exists(t => item.CardTypes.Contains(t));
	}

	public void equipItem(int unitIndex, int equipmentID)
	{
		StartCoroutine(Service.equipItem(unitIndex, equipmentID, OnEquipReply));
	}

	public void unequipItem(int unitIndex)
	{
		StartCoroutine(Service.unequipItem(unitIndex, OnEquipReply));
	}

	protected void OnEquipReply(APIResponse response)
	{
		if (!response.Response.Result && !string.IsNullOrEmpty(response.Response.ResultMessage))
		{
			Managers.ScreenMgr.Say(response.Response.ResultMessage);
		}
		Messenger.Broadcast("EQUIPMENT_UPDATED");
	}
}
