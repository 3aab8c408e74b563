/*
 * Drives the base's fusion popup end to end against the in-process server. Build assembles the
 * popup's object tree under an inactive root, and each test switches that root on after
 * Game.Ready. The first test opens the armory from the base controller and checks the recipe order
 * and how the slots fill. It then fuses through the confirm popup and rushes the forge, first
 * without enough premium currency and then through the store manager. The second test picks a
 * locked recipe and follows its Research button into the upgrade info popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FusionTests
{
	// The armory popup as its prefab holds it: thumbnails with their parts, four slots, the recipe grid.
	static FusionPopup Build(GameObject root)
	{
		HomeBaseController controller = Host.Blank<HomeBaseController>("Base", root);
		HeliUpgradeInfoPopup info = controller.upgradeInfoPopup = Host.Blank<HeliUpgradeInfoPopup>("UpgradeInfo", root);
		info.unitInfoPanel = Host.Blank<UnitInfoPanel>("UnitInfo", info.gameObject);
		FusionPopup p = controller.fusionPopup = Host.Blank<FusionPopup>("FusionPopup", root);
		p.controller = controller;
		p.targetUnit = Host.Blank<GeneralThumbnail>("Target", p.gameObject);
		p.targetFusionUnit = Host.Blank<GeneralThumbnail>("TargetFusion", p.gameObject);
		p.slots = new FusionSlot[4];
		for (int i = 0; i < p.slots.Length; i++)
		{
			p.slots[i] = Host.Blank<FusionSlot>("Slot" + i, p.gameObject);
			p.slots[i].thumbnail = Host.Blank<GeneralThumbnail>("Thumb", p.slots[i].gameObject);
		}
		FusionUnitBox box = Host.Blank<FusionUnitBox>("Recipe", root);
		box.thumbnail = Host.Blank<GeneralThumbnail>("Thumb", box.gameObject);
		box.fusionPopup = p;
		// Kept inactive, so the test can tell the template apart from listed cells by activeSelf.
		box.gameObject.SetActive(false);
		p.fusions.Template = box;
		p.fusions.SideColumns = 0;
		p.fusions.Columns = 10;
		return p;
	}

	[Fact]
	public void ArmoryListsRecipesFillsSlotsFusesAndRushes()
	{
		Game.Ready();
		GameObject root = Host.Named("FusionTest", null);
		// Root stays inactive while Build sets the fields, and is switched on only afterwards.
		root.SetActive(false);
		FusionPopup p = Build(root);
		root.SetActive(true);
		// A new player's forge holds nothing; the end of the test waits for this same 0 once the
		// rush finishes.
		Assert.Equal(0, Managers.Player.taskData.ForgeItem);
		p.controller.onTapHeli(HelicarrierButton.HELI_ARMORY);
		Game.Frames(2);
		Assert.True(p.isOpen());

		// Researched recipes first.
		List<FusionUnitBox> cells = new List<FusionUnitBox>(p.fusions.GetComponentsInChildren<FusionUnitBox>());
		cells.RemoveAll(c => !c.gameObject.activeSelf);
		Assert.Equal(Managers.Fusion.getNumFusions(), cells.Count);
		// Fails when a locked cell comes straight before an unlocked one. For example, lock states
		// unlocked, unlocked, locked pass, and locked, unlocked fails.
		for (int i = 1; i < cells.Count; i++) Assert.False(cells[i - 1].lockSprite.gameObject.activeSelf && !cells[i].lockSprite.gameObject.activeSelf);

		// Heavy Tank (recipe 1, researched): two Rangers, the best ones owned, and one alloy (item 10).
		ServiceFusionData tank = Managers.Fusion.getFusionByID(1);
		// Owned units with card 1, highest level first. For example, levels 3, 5, 2 sort to 5, 3,
		// 2, so slot 0 must hold level 5 and slot 1 level 3, as two different unit indexes.
		List<ServiceCardData> rangers = Managers.Deck.Inventory.FindAll(c => c.CardID == 1);
		rangers.Sort((a, b) => b.Level - a.Level);
		Assert.True(rangers.Count >= 2);
		Assert.Equal(rangers[0].Level, Managers.Deck.getCard(p.slots[0].getUnitIndex()).Level);
		Assert.Equal(rangers[1].Level, Managers.Deck.getCard(p.slots[1].getUnitIndex()).Level);
		Assert.NotEqual(p.slots[0].getUnitIndex(), p.slots[1].getUnitIndex());
		Assert.False(p.fusionLock.activeSelf);
		Assert.Equal("Fuse", p.fuseLabel.text);
		int alloy = Managers.Inventory.getNumOwned(10);
		// The alloy slot reads owned/needed, for example 0/1 in red or 3/1 in green.
		Assert.Equal(alloy + "/1", p.slots[2].nameLabel.text);
		Assert.Equal(alloy >= 1 ? Color.green : Color.red, p.slots[2].nameLabel.color);
		Assert.False(p.slots[3].gameObject.activeSelf);

		// Fuse asks first, then the server takes the two units and starts the forge.
		int[] used = { p.slots[0].getUnitIndex(), p.slots[1].getUnitIndex() };
		p.onFuseTapped();
		ConfirmPopup confirm = Managers.ScreenMgr.ConfirmPopup;
		Assert.True(confirm.isOpen());
		Assert.Equal("Fusion will remove the components.  Continue?", confirm.messageLabel.text);
		confirm.onYesTapped();
		// The server's reply sets ForgeItem to the recipe's FusionID, and only then are both used
		// cards gone from the deck.
		Game.Until(() => Managers.Player.taskData.ForgeItem == tank.FusionID);
		Assert.Null(Managers.Deck.getCard(used[0]));
		Assert.Null(Managers.Deck.getCard(used[1]));
		Game.Until(() => p.fusionProgressPanel.activeSelf);
		// The label must equal getSpeedUpCost of the seconds left between ForgeEndTime and the
		// game clock.
		long left = Managers.Player.taskData.ForgeEndTime - Managers.GameTime.seconds;
		Assert.Equal("" + Managers.Store.getSpeedUpCost((int)left), p.rushCostLabel.text);
		Assert.StartsWith("Fusing - ", p.fusionProgressBar.Label.text);

		// Too little premium currency: the shortfall is asked for and the forge keeps running.
		int bonds = Managers.Player.WarBonds, cost = int.Parse(p.rushCostLabel.text), asked = -1;
		_MessengerCallbacks.Callback<int> ask = n => asked = n;
		Messenger<int>.AddListener("PREMIUM_CURRENCY_REQUESTED", ask);
		// The client's count is set to one below the cost, so onRushTapped asks for exactly 1. The
		// other fields are copied so that only the currency changes.
		Managers.Player.UpdateUserData(new ServiceUserData { Name = Managers.Player.PlayerName, Level = Managers.Player.Level, WarBonds = cost - 1, Gold = Managers.Player.Gold,
			SoundSetting = Managers.Player.SoundSetting, MusicSetting = Managers.Player.MusicSetting, TutorialSetting = Managers.Player.TutorialSetting });
		p.onRushTapped();
		Messenger<int>.RemoveListener("PREMIUM_CURRENCY_REQUESTED", ask);
		Assert.Equal(1, asked);
		// After five frames the forge still holds the recipe.
		Game.Frames(5);
		Assert.Equal(tank.FusionID, Managers.Player.taskData.ForgeItem);

		// With enough (the server's count again) the rush pays and ends the fusion.
		Managers.Store.rushForging();
		Game.Until(() => Managers.Player.taskData.ForgeItem == 0);
		Assert.Equal(bonds - cost, Managers.Player.WarBonds);
		Game.Done(root);
	}

	[Fact]
	public void UnresearchedRecipeOffersItsResearchInsteadOfFusing()
	{
		Game.Ready();
		GameObject root = Host.Named("FusionTest", null);
		root.SetActive(false);
		FusionPopup p = Build(root);
		root.SetActive(true);
		// Opened directly, without the controller's tap.
		p.OpenPopup();
		Game.Frames(2);
		// The first visible cell with its lock sprite shown. The shared data must hold at least
		// one unresearched recipe.
		FusionUnitBox locked = Array.Find(p.fusions.GetComponentsInChildren<FusionUnitBox>(), c => c.gameObject.activeSelf && c.lockSprite.gameObject.activeSelf);
		locked.onTapped();
		Assert.Equal("Research", p.fuseLabel.text);
		Assert.False(p.fusionLock.activeSelf);
		// On a locked recipe, Fuse opens no confirm popup and shows the upgrade info popup
		// instead.
		p.onFuseTapped();
		Assert.False(Managers.ScreenMgr.ConfirmPopup.isOpen());
		HeliUpgradeInfoPopup info = p.controller.upgradeInfoPopup;
		Assert.True(info.isOpen());
		// The info popup must name the upgrade of the unresearched recipe with the largest
		// getOrder. The descending sort puts that recipe at open[0].
		List<ServiceFusionData> open = Managers.Fusion.getFusionData().FindAll(f => !f.isResearched);
		open.Sort((a, b) => b.getOrder().CompareTo(a.getOrder()));
		Assert.Equal(Managers.Upgrade.getDefinition(open[0].UpgradeID).Name, info.titleLabel.text);
		Game.Done(root);
	}
}
