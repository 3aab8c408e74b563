/*
 * Wires a base controller, unit popup, info panel and equipment popup by hand. It then equips and
 * removes an item on a deck unit, waiting each time for the deck to report the change. Listed
 * forces the equipment grid to rebuild and maps each visible box back to an equipment ID by its
 * name label. The shown items can then be compared as IDs.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EquipmentTests
{
	static List<int> Listed(EquipmentPopup p)
	{
		p.grid.ForceUpdate();
		List<int> ids = new List<int>();
		foreach (EquipmentBox box in p.grid.GetComponentsInChildren<EquipmentBox>())
		{
			// Each box's name label must match the Name of an entry in the equipment data.
			if (box.gameObject.activeSelf) ids.Add(Managers.Equipment.getEquipmentData().Find(e => e.Name == box.thumbnail.nameLabel.text).EquipmentID);
		}
		return ids;
	}

	[Fact]
	public void UnitPopupEquipsAndRemovesItemsThroughTheServer()
	{
		Game.Ready();
		GameObject root = Host.Named("EquipmentTest", null);
		root.SetActive(false);
		HomeBaseController controller = Host.Blank<HomeBaseController>("Base", root);
		UnitInfoPopup unitPopup = controller.unitPopup = Host.Blank<UnitInfoPopup>("UnitPopup", root);
		UnitInfoPanel panel = unitPopup.infoPanel = Host.Blank<UnitInfoPanel>("InfoPanel", unitPopup.gameObject);
		panel.controller = controller;
		EquipmentPopup p = controller.equipmentPopup = Host.Blank<EquipmentPopup>("EquipmentPopup", root);
		p.controller = controller;
		EquipmentBox box = Host.Blank<EquipmentBox>("Item", root);
		box.equipmentPopup = p;
		box.gameObject.SetActive(false);
		p.grid.Template = box;
		p.grid.showAllBox = Host.Blank<CheckBox>("ShowAll", p.grid.gameObject);
		p.grid.SideColumns = 0;
		p.grid.Columns = 10;
		root.SetActive(true);

		// A Scout Buggy (a vehicle, card type 2) with nothing on; Armor Plating (item 1) suits vehicles.
		ServiceCardData buggy = Managers.Deck.Inventory.Find(c => c.CardID == 2 && c.EquipmentID == 0);
		int unit = buggy.UnitIndex;
		// The test needs a copy of item 1 that is not already in use.
		Assert.True(Managers.Inventory.getNumOwned(1) > Managers.Inventory.getNumUsed(1));
		controller.openUnitPopup(unit);
		// "Equip" is the label for a unit with nothing equipped.
		Assert.Equal("Equip", panel.equipmentName.text);
		panel.onTapEquipment();
		Assert.True(p.isOpen());
		// Opened with no selection, the popup shows no thumbnail and neither button.
		Assert.False(p.equipmentThumbnail.gameObject.activeSelf);
		Assert.False(p.equipButton.activeSelf || p.removeButton.activeSelf);

		// Owned items the unit can carry; show-all adds owned ones it cannot (alloy), never unowned ones.
		Assert.Equal(new List<int> { 1 }, Listed(p));
		p.grid.onToggleCheckBox();
		List<int> all = Listed(p);
		Assert.Contains(1, all);
		Assert.Equal(Managers.Inventory.getNumOwned(10) > 0, all.Contains(10));
		Assert.DoesNotContain(2, all);
		p.grid.onToggleCheckBox();

		p.selectItem(1);
		Assert.True(p.equipButton.activeSelf);
		Assert.False(p.removeButton.activeSelf);
		// Selecting shows the item's defense bonus and only the equip button, since the unit
		// carries nothing yet.
		Assert.Equal("+2", p.equipmentThumbnail.defenseLabel.text);
		p.onEquipTapped();
		Assert.False(p.isOpen());
		// Equipping closes the popup at once, but the deck's EquipmentID only changes later, hence
		// the wait.
		Game.Until(() => Managers.Deck.getCard(unit).EquipmentID == 1);
		Game.Frames(2);
		Assert.Equal("Armor Plating", panel.equipmentName.text);

		panel.onTapEquipment();
		// Reopened on an equipped unit, only the remove button shows.
		Assert.True(p.removeButton.activeSelf);
		Assert.False(p.equipButton.activeSelf);
		p.onRemoveTapped();
		Game.Until(() => Managers.Deck.getCard(unit).EquipmentID == 0);
		Game.Frames(2);
		Assert.Equal("Equip", panel.equipmentName.text);
		Game.Done(root);
	}
}
