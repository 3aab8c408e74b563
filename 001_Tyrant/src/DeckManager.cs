using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's units and squads. A unit's DeckID names its squad (0: the reserves) and its
/// SlotID its place there (-1: the first free one). Every edit goes to the server, whose reply
/// brings the new units and decks back through APIResponse.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Deck Manager")]
public class DeckManager : GameManager
{
	public const string ACTIVE_DECK_KEY = "active_deck";

	// Slots in one squad.
	public int MaxDeckCards = 5;

	protected List<ServiceCardData> _inventory = new List<ServiceCardData>();
	protected List<ServiceDeckData> _decks = new List<ServiceDeckData>();
	protected int _currentDeckID;

	public List<ServiceCardData> Inventory { get { return _inventory; } }

	/// <summary>
	/// The active squad. The choice is kept on the device; without one it is the first squad.
	/// </summary>
	public int CurrentDeckID
	{
		get
		{
			if (_currentDeckID <= 0 || GetDeckByID(_currentDeckID) == null)
			{
				ServiceDeckData deck = GetDeckByID(PlayerPrefs.GetInt(ACTIVE_DECK_KEY, 0));
				if (deck == null || deck.DeckID <= 0) deck = _decks.Find(d => d.DeckID > 0);
				if (deck != null) _currentDeckID = deck.DeckID;
			}
			return _currentDeckID;
		}
	}

	/// <summary>
	/// Squad slots shown: as many as the squad research allows at its top level, or the decks
	/// held when that is more.
	/// </summary>
	public int MaxDecks
	{
		get
		{
			int max = 0;
			if (Managers.Upgrade.getDefinition(UpgradeManager.SQUAD_UPGRADE) != null) max = Managers.Upgrade.getNumMaxDecks();
			return System.Math.Max(max, _decks.Count);
		}
	}

	public override void Startup()
	{
		OnInitialDataUpdated();
		Messenger.AddListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		Messenger.RemoveListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
		_currentDeckID = 0;
		_status = TManagerStatus.Shutdown;
	}

	/// <summary>
	/// The start-up reply skips updateData, so its units and decks are taken from here.
	/// </summary>
	private void OnInitialDataUpdated()
	{
		InitResponse init = Managers.Initialization.LastResponse;
		if (init == null) return;
		if (init.Decks != null) UpdateDecks(init.Decks);
		if (init.Cards != null) UpdateInventory(init.Cards);
	}

	public void UpdateDecks(List<ServiceDeckData> decks)
	{
		_decks = new List<ServiceDeckData>(decks);
		_decks.Sort((a, b) => a.DeckID.CompareTo(b.DeckID));
		Messenger.Broadcast("DECK_UPDATED");
	}

	public void UpdateInventory(List<ServiceCardData> cards)
	{
		_inventory = cards;
		Messenger.Broadcast("DECK_UPDATED");
	}

	public List<ServiceCardData> GetInventoryWithoutDeck()
	{
		return _inventory.FindAll(c => c.DeckID <= 0);
	}

	public ServiceCardData getCard(int unitIndex)
	{
		return _inventory.Find(c => c.UnitIndex == unitIndex);
	}

	public List<ServiceDeckData> getDecks()
	{
		return _decks;
	}

	public ServiceDeckData GetDeckByID(int deckID)
	{
		return _decks.Find(d => d.DeckID == deckID);
	}

	public List<ServiceCardData> getCardsInDeck(int deckID)
	{
		return _inventory.FindAll(c => c.DeckID == deckID);
	}

	public int getNumDeckCards(int deckID)
	{
		return getCardsInDeck(deckID).Count;
	}

	public void SetActiveDeck(int deckID)
	{
		_currentDeckID = deckID;
		PlayerPrefs.SetInt(ACTIVE_DECK_KEY, deckID);
		StartCoroutine(Service.setActiveDeck(deckID, OnDeckReply));
	}

	public void AddCardToDeck(int deckID, int unitIndex, int slotID)
	{
		StartCoroutine(Service.addCardToDeck(deckID, unitIndex, slotID, OnDeckReply));
	}

	public void RemoveCardFromDeck(int unitIndex)
	{
		StartCoroutine(Service.removeCardFromDeck(unitIndex, OnDeckReply));
	}

	public void rushRepairs(int deckID)
	{
		StartCoroutine(Service.rushRepairs(deckID, OnDeckReply));
	}

	public void recordNumCardsInDeck()
	{
		Managers.Analytics.logCortexEvent("squad", "num_cards", "" + getNumDeckCards(CurrentDeckID));
	}

	/// <summary>
	/// A refused edit is explained, and the squad screen is redrawn from the unchanged data.
	/// </summary>
	protected void OnDeckReply(APIResponse response)
	{
		if (!response.Response.Result && !string.IsNullOrEmpty(response.Response.ResultMessage))
		{
			Managers.ScreenMgr.Say(response.Response.ResultMessage);
		}
		// A reply with units or decks has already redrawn through UpdateInventory/UpdateDecks.
		if (response.Decks == null && response.Cards == null)
		{
			Messenger.Broadcast("DECK_UPDATED");
		}
	}
}
