/*
 * Fills the squad list with the player's decks, then pads it with nulls up to MaxDecks (2 decks
 * and a MaxDecks of 5 add three); SquadBox draws each null as a locked slot.
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant.Utils;

public class SquadGrid : SwipeGrid
{
    public void LoadDecks()
    {     
        // Empty the container
        EmptyData();
        
        // Recreate the units.
        List<ServiceDeckData> decks = Managers.Deck.getDecks();
        
        foreach (ServiceDeckData deck in decks)
        {
            AddData(deck);
        }
        
        for (int i = decks.Count; i < Managers.Deck.MaxDecks; i++)
        {
            AddData(null);
        }
    }
}
