/*
 * Surrender confirmation dialog: both buttons play the tap sound and close the popup, and only OK
 * broadcasts COMBAT_SURRENDER_CONFIRMED.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Combat/Surrender Popup")]
public class CombatSurrenderPopup : Popup {

	public void OKButtonTapped() { 
		Managers.Audio.PlaySound (ButtonTappedSound);
		ClosePopup();
		Messenger.Broadcast("COMBAT_SURRENDER_CONFIRMED");
	}

	public void CancelButtonTapped() { 
		Managers.Audio.PlaySound (ButtonTappedSound);
		ClosePopup();
	}

}
