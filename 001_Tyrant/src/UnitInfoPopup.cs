using UnityEngine;

/// <summary>
/// Details of one unit: an owned unit by its inventory index, or any card. In combat a card that is
/// in the hand is marked with setCardInHand.
/// </summary>
public class UnitInfoPopup : Popup
{
	public UnitInfoPanel infoPanel;
	public GameObject inHandMarker;

	public void OpenPopup(int unitIndex)
	{
		OpenPopup(Managers.Deck.getCard(unitIndex));
	}

	protected ServiceCardData _card;

	void OnEnable()
	{
		Messenger.AddListener("EQUIPMENT_UPDATED", onEquipmentUpdated);
	}

	void OnDisable()
	{
		Messenger.RemoveListener("EQUIPMENT_UPDATED", onEquipmentUpdated);
	}

	public void OpenPopup(ServiceCardData card)
	{
		base.OpenPopup();
		setCardInHand(0);
		load(card);
	}

	protected void load(ServiceCardData card)
	{
		_card = card;
		setTitle(Managers.Card.getCardName(card.CardID));
		infoPanel.LoadCard(card);
		infoPanel.setEquipment(card.EquipmentID);
	}

	/// <summary>
	/// An owned unit is read again once an equip or remove is answered, so the change shows here.
	/// </summary>
	void onEquipmentUpdated()
	{
		ServiceCardData card = _card != null && _card.UnitIndex > 0 ? Managers.Deck.getCard(_card.UnitIndex) : null;
		if (card != null)
			load(card);
	}

	public void setCardInHand(int uid)
	{
		if (inHandMarker != null)
			inHandMarker.SetActive(uid > 0);
	}
}
