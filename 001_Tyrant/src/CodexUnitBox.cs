/*
 * Swipe-grid cell that shows one card's thumbnail, clears it when given null data, and passes taps
 * to the codex popup by card ID.
 */
using UnityEngine;
using Tyrant;
using Tyrant.Data;
using Tyrant.Utils;

public class CodexUnitBox : SwipeElement {
	
	public UnitInfoThumbnail thumbnail;
	public CodexUnitPopup baseController;
	public bool IsReserve = false;

	protected Card _card;
	
	public override void UpdateElement(int index, DataObject data) {
		_index = index;
		_card = data as Card;
		if (data == null) {
			thumbnail.Clear();
		}
		else {
			thumbnail.LoadCard(new ServiceCardData(_card.ID, null));
		}
	}
	
	public void onUnitTapped() {
		// Empty cells hold a null card, so tapping them does nothing.
		if (_card == null) { return; }
		baseController.openUnitPopup(_card.ID);
	}
}
