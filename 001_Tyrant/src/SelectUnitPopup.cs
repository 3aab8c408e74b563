using UnityEngine;

/// <summary>
/// Lists the owned copies of the card that a fusion slot needs. Tapping one (UNIT_TAPPED from its
/// thumbnail) picks it: the popup closes and the slot is told through onUnitSelected, which reads
/// getUnitIndex.
/// </summary>
public class SelectUnitPopup : Popup
{
	public UnitGrid units;

	protected FusionSlot _slot;
	protected int _cardID;
	protected int _unitIndex;

	void OnEnable()
	{
		Messenger<int, int>.AddListener("UNIT_TAPPED", onUnitTapped);
	}

	void OnDisable()
	{
		Messenger<int, int>.RemoveListener("UNIT_TAPPED", onUnitTapped);
	}

	public void OpenPopup(FusionSlot slot, int cardID)
	{
		_slot = slot;
		_cardID = cardID;
		_unitIndex = 0;
		base.OpenPopup();
		units.LoadUnitsOfType(cardID);
		units.ForceUpdate();
	}

	public void onUnitTapped(int unitIndex, int uid)
	{
		ServiceCardData card = Managers.Deck.getCard(unitIndex);
		if (!isShowing() || card == null || card.CardID != _cardID)
			return;
		_unitIndex = unitIndex;
		ClosePopup();
		_slot.onUnitSelected();
	}

	public int getUnitIndex()
	{
		return _unitIndex;
	}
}
