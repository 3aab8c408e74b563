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

	public void OpenPopup(ServiceCardData card)
	{
		base.OpenPopup();
		setCardInHand(0);
		setTitle(Managers.Card.getCardName(card.CardID));
		infoPanel.LoadCard(card);
		infoPanel.setEquipment(card.EquipmentID);
	}

	public void setCardInHand(int uid)
	{
		if (inHandMarker != null)
			inHandMarker.SetActive(uid > 0);
	}
}
