/*
 * Shows one card slot of a swipe grid through a UnitInfoThumbnail, tags the slot for tutorial
 * prompts, and shows an upgrade arrow when the card can be upgraded right now. A tap opens the
 * unit popup. A unit dropped onto the box is added to the current deck at this box's index.
 */
using UnityEngine;
using Tyrant.Utils;
using Tyrant.Data;

public class UnitBox : SwipeElement
{
    public UnitInfoThumbnail thumbnail;
    public HomeBaseController baseController;
    public GameObject upgradeArrow;
    public bool IsReserve = false;
    
    protected ServiceCardData _card;
    
    public override void UpdateElement(int index, DataObject data)
    {
		_index = index;
        _card = data as ServiceCardData;
        // The slot id is the grid index, so a drop records the position the player sees.
        thumbnail.setSlotID(index);
        int cardID = _card == null ? 0 : _card.CardID;
        // Empty slots get the tag squadSlot.0.
        thumbnail.setTutorialElement("squadSlot." + cardID, TPromptOrientation.PointingUp);
                
        if (data == null)
        {
            thumbnail.Clear();
        }
        else
        {
            // Cards with a positive UnitIndex are refreshed by that index; the others load from
            // the card data itself.
            if (_card.UnitIndex > 0)
            {
                thumbnail.Refresh(_card.UnitIndex);
            }
            else
            {
                thumbnail.LoadCard(_card);
            }
        }
        
        // Flag that its ready for upgrading.
        if (upgradeArrow != null)
        {
            // Shown only when no upgrade is already running, the card is below its max level and
            // the player can pay (a cost of 500 with 600 salvage points passes); the tutorial
            // event is sent each time the arrow is shown.
            if (_card != null && !Managers.Card.isUpgrading()
                && _card.Level < Managers.Card.getMaxLevel(_card.CardID)
                && _card.UpgradeCost <= Managers.Player.SalvagePoints)
            {
                upgradeArrow.SetActive(true);
                Managers.Tutorial.SendEvent("nav", "unitSquadUpgrade");
            }
            else
            {
                upgradeArrow.SetActive(false);
            }
        }
    }
    
    public void onUnitTapped()
    {
        if (_card == null)
        {
            // No card, nothing to open.
        }
        else if (_card.UnitIndex > 0)   // 2D Unit.
        {
            // Opens the popup by unit index.
            baseController.openUnitPopup(_card.UnitIndex);
        }
        else   // 3D unit, but without a 2D unit in the collection.
        {
            // Opens the popup from the card data instead.
            baseController.openUnitPopup(_card);
        }
    }
    
    public void onAddUnit(UnitInfoThumbnail thumb)
    {
        // The unit goes into the manager's current deck at this box's grid index.
        Managers.Deck.AddCardToDeck(Managers.Deck.CurrentDeckID, thumb.getUnitIndex(), _index);
    }   
}
