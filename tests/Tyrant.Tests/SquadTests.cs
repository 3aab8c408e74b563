/*
 * Builds a squad bay by hand and drives it with simulated finger drags and button taps. The deck
 * and card state in the deck manager is checked against what the grids show. Build wires
 * everything under an inactive root and turns the root on once, so components start with their
 * references in place. Cells, Screen and Drag turn grid children into lists, positions into
 * camera-relative points, and two points into one gesture. Squad changes go through the server, so
 * the tests wait with Game.Until before reading state.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SquadTests
{
	// Closes what is left open (a reply may stack a popup) before the objects go.
	// The squad bay as its prefab holds it: slots that take a dropped unit, reserves that take it back, the drag controller.
	// The Base scene's squad bay, built inactive and switched on as a loaded scene would be.
	internal static SquadPopup Build(out GameObject root)
	{
		root = Host.Named("SquadTest", null);
		root.SetActive(false);
		HomeBaseController controller = Host.Blank<HomeBaseController>("Base", root);
		SquadPopup p = Host.Blank<SquadPopup>("SquadPopup", root);
		controller.squadPopup = p;
		p.controller = controller;
		p.gameObject.AddComponent<UnitDragController>();
		// Parented to the panel, the reserves grid follows the panel's position and active state.
		p.reservesGrid.transform.parent = p.reservesPanel.transform;
		p.reservesPanel.transform.localPosition = new Vector3(-200, -100, 0);
		p.unitGrid.transform.localPosition = new Vector3(-200, 100, 0);
		Drop(p.reservesPanel, p.gameObject, "onRemoveUnit").transform.localPosition = new Vector3(200, 0, 10);
		// Only the slot template gets a drop area, which sends onAddUnit to its own box. Reserves
		// are picked up but take no drops.
		p.reservesGrid.Template = Box(root, false);
		p.unitGrid.Template = Box(root, true);
		foreach (SwipeGrid g in new SwipeGrid[] { p.unitGrid, p.reservesGrid, p.squadGrid })
		{
			// No side columns and five columns per row on every grid.
			g.SideColumns = 0;
			g.Columns = 5;
		}
		SquadBox tile = Host.Blank<SquadBox>("SquadTile", root);
		// The button lets the tile's enabled state be checked. The template stays inactive so
		// Cells skips it.
		tile.gameObject.AddComponent<tk2dButton>();
		tile.squadPopup = p;
		tile.gameObject.SetActive(false);
		p.squadGrid.Template = tile;
		p.currentSquadBox.gameObject.AddComponent<tk2dButton>();
		p.currentSquadBox.squadPopup = p;
		root.SetActive(true);
		return p;
	}

	static UnitBox Box(GameObject root, bool slot)
	{
		UnitBox box = Host.Blank<UnitBox>(slot ? "Slot" : "Reserve", root);
		// The 80 x 80 collider on the thumbnail is what a drag picks up. Templates stay inactive,
		// so Cells never counts them.
		box.thumbnail.gameObject.AddComponent<BoxCollider>().size = new Vector3(80, 80, 1);
		if (slot) Drop(box.gameObject, box.gameObject, "onAddUnit");
		box.gameObject.SetActive(false);
		return box;
	}

	// A drop area beside (not above) the thumbnails, so a dragged one does not land on its own box.
	static DragTarget Drop(GameObject parent, GameObject target, string message)
	{
		DragTarget drop = Host.Named("Drop", parent).AddComponent<DragTarget>();
		// A slot's own drop area is 80 wide; the panel's area is 1000 wide, so a drop anywhere
		// near the reserves lands there.
		drop.gameObject.AddComponent<BoxCollider>().size = new Vector3(parent == target ? 80 : 1000, 80, 1);
		drop.target = target;
		drop.ReceivedItemMessage = message;
		return drop;
	}

	static List<T> Cells<T>(Component grid) where T : Component
	{
		List<T> cells = new List<T>();
		foreach (T c in grid.GetComponentsInChildren<T>())
		{
			if (c.gameObject.activeSelf) cells.Add(c);
		}
		return cells;
	}

	// Where the UI camera (960 x 640 pixels from its position) shows it.
	static Vector2 Screen(Component c)
	{
		Vector3 cam = Camera.main.transform.position;
		return new Vector2(c.transform.position.x - cam.x, c.transform.position.y - cam.y);
	}

	static void Drag(Vector2 from, Vector2 to)
	{
		FingerGestures.RaiseFingerDragBegin(0, from, from);
		FingerGestures.RaiseFingerDragMove(0, to, new Vector2(to.x - from.x, to.y - from.y));
		FingerGestures.RaiseFingerDragEnd(0, to);
	}

	[Fact]
	public void SquadBayAddsAndRemovesDraggedUnitsThroughTheServerAndDeploys()
	{
		Game.Ready();
		GameObject root;
		SquadPopup p = Build(out root);
		// The squads button opens the popup, and three frames let it fill its grids.
		p.controller.onTapHeli(HelicarrierButton.HELI_SQUADS);
		Game.Frames(3);
		int deck = Managers.Deck.CurrentDeckID;
		Assert.True(p.isOpen());
		Assert.Equal(Managers.Deck.GetDeckByID(deck).Name, p.titleLabel.text);
		Assert.True(p.reservesPanel.activeSelf);
		List<UnitBox> slots = Cells<UnitBox>(p.unitGrid);
		// One slot per allowed deck card. A card with a slot index shows its unit in that slot.
		Assert.Equal(Managers.Deck.MaxDeckCards, slots.Count);
		foreach (ServiceCardData c in Managers.Deck.getCardsInDeck(deck))
		{
			if (c.SlotID >= 0) Assert.Equal(c.UnitIndex, slots[c.SlotID].thumbnail.getUnitIndex());
		}
		List<UnitBox> reserves = Cells<UnitBox>(p.reservesGrid);
		Assert.Equal(Managers.Deck.GetInventoryWithoutDeck().Count, reserves.Count);

		// A reserve dropped on a free slot joins the squad there; dropped on the reserves it leaves again.
		UnitBox free = slots.Find(s => s.thumbnail.getUnitIndex() == 0);
		int unit = reserves[0].thumbnail.getUnitIndex();
		Drag(Screen(reserves[0].thumbnail), Screen(free.thumbnail));
		// The server confirms the drop; after that the card's DeckID is the current deck and its
		// SlotID is the slot's index.
		Game.Until(() => Managers.Deck.getCard(unit).DeckID == deck);
		Game.Frames(2);
		Assert.Equal(slots.IndexOf(free), Managers.Deck.getCard(unit).SlotID);
		Assert.Equal(unit, free.thumbnail.getUnitIndex());
		Drag(Screen(free.thumbnail), Screen(p.reservesPanel.transform));
		// DeckID 0 means the card is in no squad.
		Game.Until(() => Managers.Deck.getCard(unit).DeckID == 0);
		Game.Frames(2);
		Assert.Equal(0, free.thumbnail.getUnitIndex());

		// Deploying a squad without units says so and stays.
		List<ServiceCardData> inventory = Managers.Deck.Inventory;
		// Narrowing the inventory to cards outside the deck makes the squad look empty. The full
		// list is put back afterwards.
		Managers.Deck.UpdateInventory(Managers.Deck.GetInventoryWithoutDeck());
		p.onDeployTapped();
		Assert.Equal("You must have at least one unit in your squad to deploy it.", Managers.ScreenMgr.DialogPopup.messageLabel.text);
		Managers.ScreenMgr.DialogPopup.ClosePopup();
		Assert.True(p.isOpen());
		Assert.Equal(TScreen.Base, Managers.ScreenMgr.CurrentScreen);
		Assert.Equal(deck, Managers.Deck.CurrentDeckID);
		Managers.Deck.UpdateInventory(inventory);

		// With units in the squad, deploying closes the popup, keeps the deck and loads the map.
		p.onDeployTapped();
		Assert.False(p.isOpen());
		Assert.Equal(deck, Managers.Deck.CurrentDeckID);
		Game.Until(() => Managers.ScreenMgr.CurrentScreen == TScreen.Map && Application.loadedLevelName == "MapScreen");
	}

	[Fact]
	public void SquadListSelectsSquadsAndIgnoresLockedTiles()
	{
		Game.Ready();
		GameObject root;
		SquadPopup p = Build(out root);
		p.OpenPopup();
		p.onOpenSquadList();
		Game.Frames(3);
		Assert.False(p.reservesPanel.activeSelf);
		List<SquadBox> tiles = Cells<SquadBox>(p.squadGrid);
		List<ServiceDeckData> decks = Managers.Deck.getDecks();
		// One tile per allowed squad. Tiles past the player's decks are locked.
		Assert.Equal(Managers.Deck.MaxDecks, tiles.Count);
		int before = Managers.Deck.CurrentDeckID;
		if (tiles.Count > decks.Count)
		{
			SquadBox locked = tiles[decks.Count];
			// With 2 decks, for example, the third tile reads "Level 3".
			Assert.Equal("Level " + (decks.Count + 1), locked.lockLevelLabel.text);
			Assert.False(locked.GetComponent<tk2dButton>().enabled);
			// Tapping a locked tile returns to the bay without changing the active deck, so the
			// list is opened again for the next step.
			locked.onButtonTapped();
			Assert.True(p.reservesPanel.activeSelf);
			Assert.Equal(before, Managers.Deck.CurrentDeckID);
			p.onOpenSquadList();
		}
		ServiceDeckData last = decks[decks.Count - 1];
		// Selecting the last owned squad makes it current and stores it under ACTIVE_DECK_KEY.
		tiles[decks.Count - 1].onButtonTapped();
		Assert.True(p.reservesPanel.activeSelf);
		Assert.Equal(last.DeckID, Managers.Deck.CurrentDeckID);
		Assert.Equal(last.DeckID, PlayerPrefs.GetInt(DeckManager.ACTIVE_DECK_KEY));
		Assert.Equal(last.Name, p.titleLabel.text);
		Managers.Deck.SetActiveDeck(before);
		Game.Done(root);
	}

	[Fact]
	public void RepairingSquadShowsItsTimerAndRushAsksTheServer()
	{
		Game.Ready();
		GameObject root;
		SquadPopup p = Build(out root);
		p.OpenPopup();
		Game.Frames(2);
		// A squad that is not repairing shows no rush widget.
		Assert.False(p.rushWidget.activeSelf);
		Assert.True(p.squadButton.gameObject.activeSelf);

		// The squad as a lost battle leaves it: 400 of 600 seconds of repair left.
		int deck = Managers.Deck.CurrentDeckID;
		long now = Managers.GameTime.seconds;
		List<ServiceDeckData> decks = new List<ServiceDeckData>();
		foreach (ServiceDeckData d in Managers.Deck.getDecks())
		{
			// Only the current deck is replaced, with its repair started 200 seconds ago and
			// ending in 400.
			decks.Add(d.DeckID != deck ? d : new ServiceDeckData { DeckID = deck, Name = d.Name, RepairStartTime = now - 200, RepairEndTime = now + 400 });
		}
		Managers.Deck.UpdateDecks(decks);
		Assert.True(p.repairTime.gameObject.activeSelf);
		// 400 seconds left shows as 6 whole minutes.
		Assert.StartsWith("Repairing: 6 minutes", p.repairTime.Label.text);
		Assert.False(p.squadButton.gameObject.activeSelf);
		Assert.True(p.rushWidget.activeSelf);
		// The rush price is the store's speed-up cost for the 400 seconds left.
		Assert.Equal("" + Managers.Store.getSpeedUpCost(400), p.rushCostLabel.text);

		// The server holds no repair: the rush is refused and the squad shown as the server has it.
		p.onRushTapped();
		Game.Until(() => !p.rushWidget.activeSelf);
		Assert.Equal("That squad is not being repaired.", Managers.ScreenMgr.DialogPopup.messageLabel.text);
		Assert.True(p.squadButton.gameObject.activeSelf);
		// The server's copy of the deck, with RepairEndTime 0, replaces the local one.
		Assert.Equal(0, Managers.Deck.GetDeckByID(deck).RepairEndTime);
		Game.Done(root);
	}
}
