/*
 * Fills a SwipeGrid with cards from one of several sources: catalog cards of one set and rarity
 * range, inventory cards outside any deck, inventory copies of one card id, fusion results, or the
 * fixed slots of one squad. The catalog and inventory lists are sorted by rarity, then by card id,
 * highest first. The squad list keeps positions so that slot indexes match UnitBox indexes.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Tyrant.Utils;

public class UnitGrid : SwipeGrid
{
	/// <summary>
	/// Filter used by LoadInventory; 0 accepts every rarity.
	/// </summary>
	public int Rarity = 0;
	
    public void LoadUnits(ServiceUnitSetDescription desc)
    {     
        // Empty the container
        EmptyData();
        
        // Recreate the units.
        List<DataObject> cards = new List<DataObject>();
        List<Tyrant.Data.Card>  unitCards =    Managers.Card.GetAllCards();
        
        foreach(Tyrant.Data.Card cd in unitCards)
        {
            // Both rarity bounds are inclusive, and the set must match exactly.
            if (cd.Rarity >= desc.MinRarity && cd.Rarity <= desc.MaxRarity && cd.CardSet == desc.Set)
            {
                cards.Add(new ServiceCardData(cd.ID));
            }
        }
        
        // Sort by value the player sees
        cards.Sort(delegate(DataObject i1, DataObject i2)
        {
            ServiceCardData card1 = (ServiceCardData) i1;
            ServiceCardData card2 = (ServiceCardData) i2;
            // The key is rarity times 10000 plus id, so rarity 3 id 1205 (31205) sorts before
            // rarity 2 id 2999 (22999); comparing element2 to element1 puts the larger key first.
            // Rarity decides the order only while ids stay below 10000.
            int element1 = Managers.Card.getCardRarity(card1.CardID) * 10000 + card1.CardID;
            int element2 = Managers.Card.getCardRarity(card2.CardID) * 10000 + card2.CardID;
            return element2.CompareTo(element1);
        });
        
        RefreshData(cards);
    }
    
    public void LoadInventory()
    {
        List<DataObject> cards = new List<DataObject>();
        // Cards already in a deck are left out by the manager call itself.
        List<ServiceCardData> inventoryCards = Managers.Deck.GetInventoryWithoutDeck();
        
        foreach(ServiceCardData cd in inventoryCards)
        {
            if (Rarity == 0 || Managers.Card.getCardRarity(cd.CardID) == Rarity)
            {
                cards.Add(cd);
            }
        }

        // Sort by value the player sees
        cards.Sort(delegate(DataObject i1, DataObject i2)
        {
            ServiceCardData card1 = (ServiceCardData) i1;
            ServiceCardData card2 = (ServiceCardData) i2;
            // Uses the same descending rarity-then-id key as LoadUnits.
            int element1 = Managers.Card.getCardRarity(card1.CardID) * 10000 + card1.CardID;
            int element2 = Managers.Card.getCardRarity(card2.CardID) * 10000 + card2.CardID;
            return element2.CompareTo(element1);
        });
        
        RefreshData(cards);
    }

    public void LoadUnitsOfType(int unit_id)
    {
        // Empty the container
        EmptyData();
        
        // Recreate the units.
        List<ServiceCardData> cards = Managers.Deck.Inventory;
        
        // Each matching inventory copy is added one by one, in inventory order and unsorted.
        foreach (ServiceCardData card in cards)
        {
            if (card.CardID == unit_id)
            {
                AddData(card);
            }
        }
    }

    public void LoadFusions(List<ServiceFusionData> fusions)
    {
        // Empty the container
        EmptyData();
        
        // Recreate the units.
        List<DataObject> cards = new List<DataObject>();

        foreach(ServiceFusionData fusion in fusions)
        {
            // One entry per fusion, even when several fusions share a UnitID.
            cards.Add(new ServiceCardData(fusion.UnitID));
        }
        
        RefreshData(cards);
    }
    
    
    public void LoadSquad(int squad_id)
    {
        // Empty the container
        EmptyData();
        
        List<ServiceCardData> cards = Managers.Deck.getCardsInDeck(squad_id);
        List<DataObject> array = new List<DataObject>();

        // Add empty slots.
        for (int i = 0; i < Managers.Deck.MaxDeckCards; i++)
        {
            // Every slot starts empty, so the grid shows MaxDeckCards boxes whatever the deck
            // holds.
            array.Add(null);
        }
        
        // Cards that have a slot designated.
        foreach (ServiceCardData card in cards)
        {
            // Fixed slots are placed first, so unslotted cards only fill the gaps that remain.
            if (card.SlotID >= 0)
            {
                array[card.SlotID] = card;
            }
        }
        
        // Cards without a designated slot.
        foreach (ServiceCardData card in cards)
        {
            if (card.SlotID < 0)
            {
                // With MaxDeckCards 5, one card fixed in slot 2 and two unslotted cards, the
                // unslotted ones land in slots 0 and 1.
                array[getAvailableSlot(array)] = card;
            }
        }
        
        RefreshData(array);        
    }
    
    private int getAvailableSlot(List<DataObject> data)
    {
        // Returns the first empty index, or 0 when every slot is filled.
        for (int i = 0; i < data.Count; i++)
        {
            if (data[i] == null)
            {
                return i;
            }
        }
        
        return 0;
    }
}
