/*
 * Covers base research: starting one, refusing a second, and rushing it. These run through the
 * upgrade popup, its info popup and the speed-up popup, with costs checked against the server's
 * answers. Helpers read each list box's definition by reflection, pick the cheapest research the
 * player may start, and compute seconds left from the upgrade end time and the game clock.
 * BaseScene.Build and BaseScene.Close frame the tests that need the base controller, while the
 * speed-up tests use the screen manager's popup alone. Rush costs are checked as the store's
 * getSpeedUpCost of the seconds left.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using _MessengerCallbacks;

public class ResearchTests
{
	/// <summary>
	/// The box keeps its definition in a private field, read here by reflection to learn which
	/// upgrade a box shows.
	/// </summary>
	static int Def(HeliUpgradeBox box)
	{
		FieldInfo f = typeof(HeliUpgradeBox).GetField("upgradeDefinition", BindingFlags.NonPublic | BindingFlags.Instance);
		return ((ServiceUpgradeDefinition)f.GetValue(box)).UpgradeID;
	}

	static List<int> Listed(HomeBaseController home)
	{
		// One frame lets the list rebuild after a tab or toggle change; the ids are returned in
		// child order.
		Game.Frames(1);
		return new List<HeliUpgradeBox>(home.upgradePopup.upgradeList.GetComponentsInChildren<HeliUpgradeBox>()).ConvertAll(Def);
	}

	/// <summary>
	/// Completed once the current level reaches the definition's max level.
	/// </summary>
	static bool Completed(ServiceUpgradeDefinition def)
	{
		return Managers.Upgrade.getUpgradeLevel(def.UpgradeID) >= def.getMaxLevel();
	}

	// The cheapest research the player may start now (the data holds several at level 1).
	static ServiceUpgradeDefinition Cheapest()
	{
		ServiceUpgradeDefinition best = null;
		foreach (ServiceUpgradeDefinition def in Managers.Upgrade.getUpgradeDefinitions())
		{
			// A definition with no next level is skipped.
			ServiceUpgradeLevelDefinition next = def.getLevel(Managers.Upgrade.getUpgradeLevel(def.UpgradeID) + 1);
			// The next level must meet the player level and rating requirements and cost fewer
			// credits than the best so far. Ties keep the earlier one, so costs 300, 150, 150 pick
			// the first 150.
			if (next != null && next.PlayerLevelReq <= Managers.Player.Level && next.RatingReq <= Managers.Player.TrophyRating
				&& (best == null || next.SoftCost < best.getLevel(Managers.Upgrade.getUpgradeLevel(best.UpgradeID) + 1).SoftCost))
				best = def;
		}
		Assert.NotNull(best);
		// No research may be running, because each caller goes on to start one.
		Assert.False(Managers.Upgrade.isUpgrading());
		return best;
	}

	static ServiceUpgradeLevelDefinition Next(ServiceUpgradeDefinition def)
	{
		return def.getLevel(Managers.Upgrade.getUpgradeLevel(def.UpgradeID) + 1);
	}

	static int SecondsLeft()
	{
		// Seconds from the game clock to the end time, truncated to int.
		return (int)(Managers.Upgrade.getUpgradeEndTime() - Managers.GameTime.seconds);
	}

	[Fact]
	public void J15_ResearchStartsAndRushesFromTheInfoPopupThroughTheServer()
	{
		Game.Ready();
		HomeBaseController home = null;
		try
		{
			home = BaseScene.Build();
			ServiceUpgradeDefinition def = Cheapest();
			ServiceUpgradeLevelDefinition next = Next(def);
			int level = Managers.Upgrade.getUpgradeLevel(def.UpgradeID);
			// Opens research, switches to the definition's category tab, lets the list rebuild for
			// one frame, then taps that definition's box to open its info popup.
			home.onTapHeli(HelicarrierButton.HELI_RESEARCH);
			Array.Find(home.upgradePopup.categoryButtons, tab => tab.categoryID == def.Category).onTapped();
			Game.Frames(1);
			Array.Find(home.upgradePopup.upgradeList.GetComponentsInChildren<HeliUpgradeBox>(), b => Def(b) == def.UpgradeID).OnTappedButton();

			HeliUpgradeInfoPopup info = home.upgradeInfoPopup;
			Assert.True(info.isShowing());
			Assert.Equal(def.Name, info.titleLabel.text);
			Assert.Equal("" + next.SoftCost, info.upgradeCostLabel.text);
			Assert.Equal(FormatUtils.TimeFull(next.BuildTime), info.upgradeTimeLabel.text);
			// No rush widget shows before research starts.
			Assert.False(info.rushWidget.activeSelf);

			int gold = Managers.Player.Gold;
			info.onUpgradeTapped();
			// Both conditions wait on the server's reply.
			Game.Until(() => Managers.Upgrade.getUpgradingID() == def.UpgradeID && info.rushWidget.activeSelf);
			Assert.Equal(gold - next.SoftCost, Managers.Player.Gold);
			Assert.False(info.upgradeWidget.activeSelf);
			// The label may have been set one second before this check, so the cost of one more
			// second is also accepted.
			Assert.Contains(info.rushCostLabel.text, new[] { "" + Managers.Store.getSpeedUpCost(SecondsLeft()), "" + Managers.Store.getSpeedUpCost(SecondsLeft() + 1) });
			Assert.EndsWith(" left", info.timerProgress.Label.text);

			// A second research is refused on the client with an offer to view the running one.
			info.onUpgradeTapped();
			Assert.True(Managers.ScreenMgr.ConfirmPopup.isShowing());
			Assert.Equal("You are already researching something.  View active research?", Managers.ScreenMgr.ConfirmPopup.messageLabel.text);
			Managers.ScreenMgr.ConfirmPopup.ClosePopup();

			// cost is read from the label so that the charge matches what was shown.
			int bonds = Managers.Player.WarBonds, cost = int.Parse(info.rushCostLabel.text);
			info.onRushTapped();
			Game.Until(() => !Managers.Upgrade.isUpgrading());
			// Rushing completes the level, raising it by one.
			Assert.Equal(level + 1, Managers.Upgrade.getUpgradeLevel(def.UpgradeID));
			Assert.Equal(bonds - cost, Managers.Player.WarBonds);
		}
		finally
		{
			BaseScene.Close(home);
		}
	}

	[Fact]
	public void J15_ListOrderHidesCompletedAndTheInfoPopupChecksCredits()
	{
		Game.Ready();
		HomeBaseController home = null;
		// user is changed in place further down and restored in finally.
		ServiceUserData user = BaseScene.User();
		int gold = user.Gold, asked = 0;
		Callback<int> onAsked = n => asked = n;
		Messenger<int>.AddListener("SOFT_CURRENCY_REQUESTED", onAsked);
		try
		{
			home = BaseScene.Build();
			// A box that first showed an equipment research names a facility on its own label.
			ServiceUpgradeDefinition equipment = (ServiceUpgradeDefinition)Managers.Upgrade.getUpgradeDefinitions().Find(d => ((ServiceUpgradeDefinition)d).Category == 4);
			// Opening on one upgrade lists only that upgrade.
			home.onTapUpgradeHeli(equipment.UpgradeID);
			Assert.Equal(new List<int> { equipment.UpgradeID }, Listed(home));
			// Switching to category 1 reuses the box, whose name label must now match its new
			// definition.
			Array.Find(home.upgradePopup.categoryButtons, tab => tab.categoryID == 1).onTapped();
			Listed(home);
			HeliUpgradeBox box = home.upgradePopup.upgradeList.GetComponentsInChildren<HeliUpgradeBox>()[0];
			Assert.Equal(Managers.Upgrade.getDefinition(Def(box)).Name, box.transform.Cast<Transform>().First(t => t.name == "nameLabel").GetComponent<tk2dTextMesh>().text);
			home.onTapUpgradeHeli(UpgradeManager.SQUAD_UPGRADE);
			// Expected order: facilities by Order, unfinished first, with completed ones added
			// when the checkbox is on. For example, orders 1 done, 2 and 3 give open [2, 3] and
			// all [2, 3, 1].
			List<ServiceUpgradeDefinition> facilities = Managers.Upgrade.getUpgradeDefinitions().ConvertAll(d => (ServiceUpgradeDefinition)d).FindAll(d => d.Category == 1);
			facilities.Sort((a, b) => a.Order.CompareTo(b.Order));
			List<int> open = facilities.FindAll(d => !Completed(d)).ConvertAll(d => d.UpgradeID);
			List<int> all = new List<int>(open);
			all.AddRange(facilities.FindAll(Completed).ConvertAll(d => d.UpgradeID));
			// The repair bay must be among the completed facilities, so the toggle has something
			// to add.
			Assert.Contains(UpgradeManager.REPAIRBAY_UPGRADE, all.GetRange(open.Count, all.Count - open.Count));

			Assert.Equal(open, Listed(home));
			home.upgradePopup.upgradeList.onToggleCheckBox();
			Assert.Equal(all, Listed(home));
			home.upgradePopup.upgradeList.onToggleCheckBox();
			Assert.Equal(open, Listed(home));

			// Squad bay's next level: its requirements, red where the player falls short.
			home.openUpgradeInfo(UpgradeManager.SQUAD_UPGRADE);
			HeliUpgradeInfoPopup info = home.upgradeInfoPopup;
			ServiceUpgradeLevelDefinition next = Next(Managers.Upgrade.getDefinition(UpgradeManager.SQUAD_UPGRADE));
			Assert.Equal("Requires Player Lv." + next.PlayerLevelReq, info.playerLevelReq.text);
			// Red marks an unmet requirement and white a met one.
			Assert.Equal(next.PlayerLevelReq > Managers.Player.Level ? Color.red : Color.white, info.playerLevelReq.color);
			Assert.Equal(next.RatingReq + " Dominance", info.ratingReq.text);
			Assert.Equal(next.RatingReq > Managers.Player.TrophyRating ? Color.red : Color.white, info.ratingReq.color);

			// Too few credits: the shortfall is asked for and nothing reaches the server.
			user.Gold = next.SoftCost - 7;
			info.onUpgradeTapped();
			Assert.Equal(7, asked);
			Game.Frames(10);
			Assert.False(Managers.Upgrade.isUpgrading());
		}
		finally
		{
			user.Gold = gold;
			Messenger<int>.RemoveListener("SOFT_CURRENCY_REQUESTED", onAsked);
			BaseScene.Close(home);
		}
	}

	[Fact]
	public void J15_ResearchPopupRushesARunningResearchAtItsSpeedUpCost()
	{
		Game.Ready();
		HomeBaseController home = null;
		int asked = 0;
		Callback<int> onAsked = n => asked = n;
		Messenger<int>.AddListener("PREMIUM_CURRENCY_REQUESTED", onAsked);
		try
		{
			home = BaseScene.Build();
			ServiceUpgradeDefinition def = Cheapest();
			// Opening on the definition and tapping upgrade starts the research through the
			// server.
			home.onTapUpgradeHeli(def.UpgradeID);
			home.upgradePopup.onUpgradeTapped();
			Game.Until(() => Managers.Upgrade.getUpgradingID() == def.UpgradeID);

			// Another start is refused by the server, and the game says why.
			home.upgradePopup.onUpgradeTapped();
			BaseScene.Says("Another research is already running.");
			Managers.ScreenMgr.DialogPopup.ClosePopup();

			// cost is computed before the tap, so the popup must charge the same getSpeedUpCost.
			int bonds = Managers.Player.WarBonds, cost = Managers.Store.getSpeedUpCost(SecondsLeft());
			home.upgradePopup.onRushTapped();
			// With enough premium currency, nothing is asked for.
			Assert.Equal(0, asked);
			Game.Until(() => !Managers.Upgrade.isUpgrading());
			Assert.Equal(bonds - cost, Managers.Player.WarBonds);
		}
		finally
		{
			Messenger<int>.RemoveListener("PREMIUM_CURRENCY_REQUESTED", onAsked);
			BaseScene.Close(home);
		}
	}

	[Fact]
	public void J16_SpeedUpPopupRushesTheResearchAndCloses()
	{
		Game.Ready();
		ServiceUpgradeDefinition def = Cheapest();
		int level = Managers.Upgrade.getUpgradeLevel(def.UpgradeID);
		// Started directly through the manager, without any UI.
		Managers.Upgrade.startUpgrade(def.UpgradeID);
		Game.Until(() => Managers.Upgrade.isUpgrading());

		SpeedUpPopup popup = Managers.ScreenMgr.SpeedUpPopup;
		long start = Managers.Upgrade.getUpgradeStartTime(), end = Managers.Upgrade.getUpgradeEndTime();
		popup.setInfo(SpeedUpPopup.SPEED_UP_RESEARCH, "Research", def.Name, start, end);
		int cost = Managers.Store.getSpeedUpCost(SecondsLeft()), bonds = Managers.Player.WarBonds;
		Assert.True(popup.isShowing());
		Assert.Equal("" + cost, popup.costLabel.text);
		Assert.Equal("" + bonds, popup.hardCurrencyLabel.text);
		// The time label is the concise form of the seconds left followed by " left".
		Assert.Equal(FormatUtils.TimeConcise(SecondsLeft()) + " left", popup.timeBar.Label.text);

		popup.onRushTapped();
		// The popup closes at once, before the server answers.
		Assert.False(popup.isOpen());
		Game.Until(() => !Managers.Upgrade.isUpgrading());
		Assert.Equal(level + 1, Managers.Upgrade.getUpgradeLevel(def.UpgradeID));
		Assert.Equal(bonds - cost, Managers.Player.WarBonds);
	}

	[Fact]
	public void J16_SpeedUpPopupAsksForTheShortfallAndRushesByType()
	{
		Game.Ready();
		SpeedUpPopup popup = Managers.ScreenMgr.SpeedUpPopup;
		int asked = 0;
		Callback<int> onAsked = n => asked = n;
		Messenger<int>.AddListener("PREMIUM_CURRENCY_REQUESTED", onAsked);
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		try
		{
			// A year-long timer makes the cost exceed the new player's premium currency, as the
			// next assertion checks.
			long now = Managers.GameTime.seconds, year = 365 * 24 * 3600;
			popup.setInfo(SpeedUpPopup.SPEED_UP_RESEARCH, "Research", "", now, now + year);
			int cost = Managers.Store.getSpeedUpCost((int)year), bonds = Managers.Player.WarBonds;
			Assert.True(cost > bonds);
			popup.onRushTapped();
			// One less than cost minus bonds is also accepted, for a cost that dropped while the
			// clock moved.
			Assert.InRange(asked, cost - bonds - 1, cost - bonds);
			Assert.True(popup.isShowing());
			popup.ClosePopup();

			// A finished timer costs nothing: each type sends its own rush and the popup closes.
			Console.SetOut(TextWriter.Synchronized(log));
			string[] sent = { "rushRepairs", "rushForging", "rushUpgrading", "rushStamina" };
			int[] types = { SpeedUpPopup.SPEED_UP_REPAIR, SpeedUpPopup.SPEED_UP_FUSION, SpeedUpPopup.SPEED_UP_UNIT_UPGRADE, SpeedUpPopup.SPEED_UP_SCANNER };
			for (int i = 0; i < types.Length; i++)
			{
				// This timer ended one second ago.
				popup.setInfo(types[i], "", "", now - 60, now - 1);
				popup.onRushTapped();
				Assert.False(popup.isOpen());
				Assert.Contains("Service: " + sent[i], log.ToString());
			}
		}
		finally
		{
			// Console output is restored before the popups are closed, one per frame, with thirty
			// frames left for their fades.
			Console.SetOut(console);
			Messenger<int>.RemoveListener("PREMIUM_CURRENCY_REQUESTED", onAsked);
			while (Managers.ScreenMgr.IsPopupOpen)
			{
				Managers.ScreenMgr.CloseActivePopup();
				Game.Frames(1);
			}
			Game.Frames(30);
		}
	}
}
