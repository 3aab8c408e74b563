using UnityEngine;

/// <summary>
/// Shows a unit the player has just received; the unit popup's layout under the store's name.
/// </summary>
public class NewUnitPopup : UnitInfoPopup
{
	public void OpenPopupWithCard(ServiceCardData card)
	{
		OpenPopup(card);
	}
}
