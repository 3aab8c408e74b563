/*
 * Runs the codex unit screen: a rarity-filtered grid of cards plus a detail view for one card.
 * SetVisibleUnits rebuilds the grid from the card manager's full list, grid boxes call
 * openUnitPopup, and DisplayCard fills the detail view. _cardData keeps the last chosen card, so
 * enabling the panel again shows that card, or the first card in the full list if none was chosen.
 */
using UnityEngine;
using Tyrant;
using System.Collections.Generic;
using Tyrant.Data;

public class CodexUnitPopup : CodexPanel {
	public UnitStatPanel statPanel;
	public Transform portraitTransform;
	public RarityIndicator rarityIndicator;
	public RarityIndicator rarityIndicatorFilter;
	public tk2dTextMesh nameLabel;
	public SwipeGrid units;
	
	protected GameObject unitMesh;
	protected Card _cardData = null;
	/// <summary>
	/// 0 means no filter; a value from 1 to 5, set by the SetRarity buttons, shows only cards of
	/// that rarity.
	/// </summary>
	protected int rarityFilter;

	public void OpenPopupWithCard(Card card) {
		Debug.Log("CODEX UNIT POPUP OPENED");
		SetVisibleUnits();		
		DisplayCard(card);
	}

	public void OnEnable() {
		SetVisibleUnits ();
		if ( _cardData == null )
		{
			List<Card> cards = Managers.Card.GetAllCards ();
			if (cards != null && cards.Count > 0)
				DisplayCard (cards [0]);
		}
		else
		{
			DisplayCard( _cardData );
		}
	}

	public void SetVisibleUnits ()
	{
		rarityIndicatorFilter.setRarity(rarityFilter);

		units.EmptyData ();
		List<Card> cards = Managers.Card.GetAllCards ();
		if (rarityFilter > 0) {
			// Cards with a CardSet of 0 or below are excluded whether or not a rarity filter is
			// set.
			cards = cards.FindAll (card => card.Rarity == rarityFilter && card.CardSet > 0);
		} else {
			cards = cards.FindAll (card => card.CardSet > 0);
		}
		
		foreach (Card card in cards) {
			units.AddData (card);
		}
	}

	public void openUnitPopup(int unitID) {
		_cardData = Managers.Card.GetCardByID(unitID);

		DisplayCard (_cardData);
		
	}

	protected virtual void DisplayCard(Card card) {
		statPanel.load(card);

		// Destroys the previous portrait model first, so only one model stays under
		// portraitTransform.
		if (unitMesh != null) {
			Destroy (unitMesh.gameObject);
			unitMesh = null;
		}
		nameLabel.text = card.Name;
		unitMesh = Managers.Card.instantiateMesh(card.ID);
		// After reparenting, scale, position and rotation are reset so the model sits exactly on
		// the portrait anchor.
		unitMesh.transform.parent = portraitTransform;
		unitMesh.transform.localScale = Vector3.one;
		unitMesh.transform.localPosition = Vector3.zero;
		unitMesh.transform.localRotation = Quaternion.identity;
		rarityIndicator.setRarity (Managers.Card.getCardRarity(card.ID));
	}

	private void UpdateRarity(int rarity) {
		// Tapping the active rarity clears the filter. For example, with the filter at 3, tapping
		// 3 gives 0 (all cards) and tapping 2 gives 2.
		rarityFilter = ( rarity == rarityFilter ) ? 0 : rarity;
		SetVisibleUnits ();
	}

	public void SetRarity0() { UpdateRarity (0); }

	public void SetRarity1() { UpdateRarity (1); }

	public void SetRarity2() { UpdateRarity (2); }

	public void SetRarity3() { UpdateRarity (3); }

	public void SetRarity4() { UpdateRarity (4); }

	public void SetRarity5() { UpdateRarity (5); }


}
