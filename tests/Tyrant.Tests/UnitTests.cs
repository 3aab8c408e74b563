/*
 * Tests the unit grid, unit boxes and the unit popup, built by hand under an inactive root and
 * removed with Game.Done. They check reserve sorting and the rarity filter, card set listings,
 * squad slot placement, when the upgrade arrow shows, the popup's contents, and the unit upgrade
 * timer together with the rush request. Shown lists what a grid displays, and Key gives the sort
 * order the reserves must follow.
 */
using System.Collections.Generic;
using UnityEngine;
using Tyrant.Data;
using Xunit;

public class UnitTests
{
	static List<ServiceCardData> Shown(UnitGrid grid)
	{
		// The grid is updated first, then the card of each active box is taken in child order. The
		// hidden template is skipped, and an empty slot adds null.
		grid.ForceUpdate();
		List<ServiceCardData> shown = new List<ServiceCardData>();
		foreach (UnitBox box in grid.GetComponentsInChildren<UnitBox>())
		{
			if (box.gameObject.activeSelf) shown.Add(box.thumbnail.card);
		}
		return shown;
	}

	static int Key(ServiceCardData c)
	{
		// Rarity weighs more than ID: rarity 2, ID 3 gives 20003, above rarity 1, ID 9000 (19000),
		// as long as IDs stay under 10000.
		return Managers.Card.getCardRarity(c.CardID) * 10000 + c.CardID;
	}

	[Fact]
	public void UnitGridLoadsReservesCardSetsAndSquadSlots()
	{
		Game.Ready();
		GameObject root = Host.Named("UnitTest", null);
		root.SetActive(false);
		// A unit grid as a screen's prefab holds it: UnitBox cells, every entry shown.
		UnitGrid grid = Host.Blank<UnitGrid>("Grid", root);
		grid.Template = Host.Blank<UnitBox>("Box", root);
		grid.Template.gameObject.SetActive(false);
		grid.SideColumns = 0;
		grid.Columns = 10;
		root.SetActive(true);

		List<ServiceCardData> reserves = Managers.Deck.GetInventoryWithoutDeck();
		grid.LoadInventory();
		List<ServiceCardData> shown = Shown(grid);
		Assert.Equal(reserves.Count, shown.Count);
		for (int i = 0; i < shown.Count; i++)
		{
			Assert.Contains(shown[i], reserves);
			// The reserves must come in non-increasing Key order, so rarity first and then card
			// ID, both descending.
			if (i > 0) Assert.True(Key(shown[i - 1]) >= Key(shown[i]));
		}
		grid.Rarity = 2;
		grid.LoadInventory();
		// With Rarity 2, only rarity-2 reserves show, in the same order as the filtered list.
		Assert.Equal(reserves.FindAll(c => Managers.Card.getCardRarity(c.CardID) == 2), Shown(grid));

		// The core set (1) from rarity 1 to 2: Rocket Trooper, Scout Buggy, Ranger.
		grid.LoadUnits(new ServiceUnitSetDescription { Set = 1, MinRarity = 1, MaxRarity = 2 });
		Assert.Equal(new[] { 3, 2, 1 }, Shown(grid).ConvertAll(c => c.CardID));

		// One unit in slot 2 and one without a slot: that one takes the first free slot.
		int deck = Managers.Deck.CurrentDeckID;
		List<ServiceCardData> inventory = Managers.Deck.Inventory;
		// Unit 901 sits in slot 2 and unit 902 has no slot (-1), so 902 takes slot 0, slot 1 stays
		// empty and the grid shows MaxDeckCards entries.
		ServiceCardData slotted = new ServiceCardData(1) { UnitIndex = 901, DeckID = deck, SlotID = 2 };
		ServiceCardData loose = new ServiceCardData(2) { UnitIndex = 902, DeckID = deck, SlotID = -1 };
		Managers.Deck.UpdateInventory(new List<ServiceCardData> { slotted, loose });
		grid.LoadSquad(deck);
		shown = Shown(grid);
		// The real inventory is restored before the asserts, so a failing assert doesn't leave the
		// test units in place.
		Managers.Deck.UpdateInventory(inventory);
		Assert.Equal(Managers.Deck.MaxDeckCards, shown.Count);
		Assert.Same(loose, shown[0]);
		Assert.Same(slotted, shown[2]);
		Assert.Null(shown[1]);
		Game.Done(root);
	}

	[Fact]
	public void UnitBoxShowsTheUpgradeArrowOnlyWhenAnUpgradeCanStart()
	{
		Game.Ready();
		GameObject root = Host.Named("UnitTest", null);
		root.SetActive(false);
		UnitBox box = Host.Blank<UnitBox>("Box", root);
		root.SetActive(true);
		int salvage = Managers.Player.SalvagePoints;
		ServiceUserTaskData tasks = Managers.Player.taskData;
		// An upgrade cost equal to the salvage shows the arrow, and one point more hides it. Level
		// 2 hides it at the same cost. So does a running unit upgrade (a nonzero UnitUpgradeIndex)
		// or no card at all.
		box.UpdateElement(0, new ServiceCardData(1) { Level = 1, UpgradeCost = salvage });
		Assert.True(box.upgradeArrow.activeSelf);
		box.UpdateElement(0, new ServiceCardData(1) { Level = 2, UpgradeCost = salvage });
		Assert.False(box.upgradeArrow.activeSelf);
		box.UpdateElement(0, new ServiceCardData(1) { Level = 1, UpgradeCost = salvage + 1 });
		Assert.False(box.upgradeArrow.activeSelf);
		Managers.Player.taskData = new ServiceUserTaskData { UnitUpgradeIndex = Managers.Deck.Inventory[0].UnitIndex };
		box.UpdateElement(0, new ServiceCardData(1) { Level = 1, UpgradeCost = salvage });
		Managers.Player.taskData = tasks;
		Assert.False(box.upgradeArrow.activeSelf);
		box.UpdateElement(0, null);
		Assert.False(box.upgradeArrow.activeSelf);
		Game.Done(root);
	}

	[Fact]
	public void TappedUnitOpensItsPopupWithStatsLevelRarityAndEquipment()
	{
		Game.Ready();
		GameObject root = Host.Named("UnitTest", null);
		root.SetActive(false);
		HomeBaseController controller = Host.Blank<HomeBaseController>("Base", root);
		UnitInfoPopup popup = controller.unitPopup = Host.Blank<UnitInfoPopup>("UnitPopup", root);
		UnitInfoPanel panel = popup.infoPanel = Host.Blank<UnitInfoPanel>("InfoPanel", popup.gameObject);
		// Four star objects; star i is active when i is below the card's rarity, so rarity 2
		// lights stars 0 and 1.
		panel.rarityIndicator.stars = new GameObject[] { Host.Named("1", root), Host.Named("2", root), Host.Named("3", root), Host.Named("4", root) };
		UnitBox box = Host.Blank<UnitBox>("Box", root);
		box.baseController = controller;
		root.SetActive(true);

		ServiceCardData unit = Managers.Deck.Inventory[0];
		box.UpdateElement(0, unit);
		box.onUnitTapped();
		Assert.True(popup.isOpen());
		Assert.Equal(Managers.Card.getCardName(unit.CardID), popup.titleLabel.text);
		Assert.Equal("Level " + unit.Level, panel.levelLabel.text);
		Assert.StartsWith("" + Managers.Card.GetCardStats(unit.CardID, unit.Level).Attack, panel.statPanel.attackLabel.text);
		int rarity = Managers.Card.getCardRarity(unit.CardID);
		for (int i = 0; i < 4; i++) Assert.Equal(i < rarity, panel.rarityIndicator.stars[i].activeSelf);
		Assert.True(panel.equipmentSlot.activeSelf);
		ServiceEquipmentData item = Managers.Equipment.getEquipmentByID(unit.EquipmentID);
		Assert.Equal(item == null ? "Equip" : item.Name, panel.equipmentName.text);
		popup.ClosePopup();

		// A card that is not an owned unit has no equipment slot.
		box.UpdateElement(0, new ServiceCardData(5));
		box.onUnitTapped();
		Assert.Equal("Gunship", popup.titleLabel.text);
		Assert.False(panel.equipmentSlot.activeSelf);
		Game.Done(root);
	}

	[Fact]
	public void UnitUpgradeTimerFollowsTheTaskDataAndRushGoesToTheServer()
	{
		Game.Ready();
		ServiceUserTaskData tasks = Managers.Player.taskData;
		Tutorial tutorial = Managers.Tutorial.CurrentTutorial;
		// The flag is watched only when a tutorial is current and tutorials are not disabled;
		// otherwise Satisfied must stay false.
		TutorialFlaqReq finished = new TutorialFlaqReq { ID = "upgradeCardFinished", Key = "", Value = "1", Popup = "" };
		bool watched = tutorial != null && !Managers.Tutorial.Disabled;
		if (watched) tutorial.Completion.Add(finished);

		Managers.Player.taskData = new ServiceUserTaskData { UnitUpgradeIndex = 5 };
		Assert.True(Managers.Card.isUpgrading());
		Assert.False(finished.Satisfied);
		// The upgrade index going from 5 to 0 ends the upgrade and satisfies the watched flag. A
		// later check with nothing running does not set it again.
		Managers.Player.taskData.UnitUpgradeIndex = 0;
		Assert.False(Managers.Card.isUpgrading());
		Assert.Equal(watched, finished.Satisfied);
		finished.Satisfied = false;
		Assert.False(Managers.Card.isUpgrading());
		Assert.False(finished.Satisfied);
		if (watched) tutorial.Completion.Remove(finished);
		Managers.Player.taskData = tasks;

		// No unit upgrade runs on the server: the rush is refused and the reply's task data replaces ours.
		Managers.Card.rushUpgrading();
		Game.Until(() => Managers.Player.taskData != tasks);
		Assert.Equal(0, Managers.Player.taskData.UnitUpgradeIndex);
	}
}
