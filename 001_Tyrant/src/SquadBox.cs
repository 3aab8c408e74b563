/*
 * Draws one entry of the squad list. It shows a locked slot when its data is null, the reserves
 * entry when DeckID is 0, or a named squad otherwise. The entry is highlighted when its id matches
 * the deck SquadPopup is showing. Tapping it broadcasts SQUAD_SELECTED with the stored deck, which
 * SquadPopup.onSquadSelected handles.
 */
using UnityEngine;
using Tyrant.Utils;

public class SquadBox : SwipeElement
{
    public tk2dTextMesh nameLabel;
    public tk2dSprite lockIcon;
    public tk2dTextMesh lockLevelLabel;
    public SquadPopup squadPopup;

    protected ServiceDeckData _deck = null;
    
    public override void UpdateElement(int index, DataObject data)
    {
        // Stays 0 for locked slots and for reserves, so both are compared against the popup's deck
        // id as 0.
        int deck_id = 0;
        tk2dButton button = GetComponent<tk2dButton>();
        _deck = data as ServiceDeckData;
        
        if (_deck == null)
        {
            lockIcon.gameObject.SetActive(true);
            nameLabel.gameObject.SetActive(false);
            
            // Null entries are the padding added by SquadGrid, so index 2 reads Level 3.
            lockLevelLabel.text = "Level " + (index + 1);
            // With the button disabled, a locked slot cannot be tapped to broadcast its null deck.
            button.enabled = false;
        }
        else if (_deck.DeckID == 0)  // Reserves
        {
            nameLabel.text = "Reserves";
            lockIcon.gameObject.SetActive(false);
            nameLabel.gameObject.SetActive(true);
            button.enabled = true;            
        }
        else
        {
            nameLabel.text = _deck.Name;       
            lockIcon.gameObject.SetActive(false);
            nameLabel.gameObject.SetActive(true);
            deck_id = _deck.DeckID;
            button.enabled = true;
        }
        
        // Switch the UI based on if its selected or not
        tk2dSlicedSprite sprite = GetComponent<tk2dSlicedSprite>();
        
        if (sprite != null)
        {
            // Blue marks the squad the popup is currently showing; every other entry gets the cyan
            // off sprite.
            if (squadPopup.getDeckID() == deck_id)
            {
                Managers.Sprite.SwapSprite(sprite, TSprite.UI, "button_generic_blue_on");
            }
            else
            {
                Managers.Sprite.SwapSprite(sprite, TSprite.UI, "button_generic_cyan_off");
            }
            
            // Rebuilds the sliced sprite after the swap.
            sprite.Build();
        }
    }
    
    public void onButtonTapped()
    {
        Messenger<ServiceDeckData>.Broadcast("SQUAD_SELECTED", _deck);
    }
    
}
