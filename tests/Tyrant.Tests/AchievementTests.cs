/*
 * Checks two ways achievements reach the player: open-achievement lists carried inside server
 * replies, whose commander speech is shown once on Base and not again for a repeated list, and a
 * battle victory whose achievement popup must be claimed before the pending navigation to Base
 * runs. Replies are fed in through Reply, and each Messenger listener a test adds is removed in a
 * finally block.
 */
using _MessengerCallbacks;
using System.Collections.Generic;
using Tyrant.Utils;
using UnityEngine;
using Xunit;

public class AchievementTests
{
	// A reply of the test's own, read as the game reads every reply.
	static void Reply(string fields)
	{
		// The response is discarded, so its effect comes from construction alone. The version
		// echoes the game's own, and fields is spliced in after it, so it must be one or more JSON
		// members with no surrounding braces.
		new GetVersionResponse(new JSONObject("{\"result\":true,\"message\":\"\",\"version\":\"" + Managers.Initialization.Version + "\"," + fields + "}"));
	}

	[Fact]
	public void ServerListAndOwnSpeechShowOnceOnBase()
	{
		Game.Ready();
		// The server's open achievements came with its replies.
		List<DataObject> open = Managers.Achievement.getAchievements();
		Assert.NotNull(open);
		// Every achievement already open from earlier replies has an id from 1 to 4.
		Assert.All(open, a => Assert.InRange(((ServiceAchievementData)a).achievement_id, 1, 4));

		int updated = 0;
		Callback onUpdated = () => updated++;
		Messenger.AddListener("ACHIEVEMENTS_UPDATED", onUpdated);
		try
		{
			// Progress 0 of 5 makes the achievement open but not ready. The reply replaces the
			// list, so id 77 comes first and exactly one ACHIEVEMENTS_UPDATED is broadcast.
			Reply("\"user_achievements\":[{\"achievement_id\":77,\"progress\":0,\"max_progress\":5,\"speech_open\":[{\"commander\":\"kane\",\"text\":\"New orders.\"}]}]");
			Assert.Equal(1, updated);
			Assert.Equal(77, ((ServiceAchievementData)Managers.Achievement.getAchievements()[0]).achievement_id);
			Assert.False(Managers.Achievement.hasReadyAchievements());
			Assert.False(Managers.Achievement.hasViewedAchievement(77));

			Managers.ScreenMgr.NavigateTo(TScreen.Base, true);
			Game.Until(() => Managers.Achievement.hasViewedAchievement(77));
			DialogPopup dialog = Managers.ScreenMgr.DialogPopup;
			Assert.True(dialog.isOpen());
			Assert.Equal("New orders.", dialog.messageLabel.text);
			Assert.Equal("kane", dialog.portrait.spriteName);
			dialog.ClosePopup();

			// The same list again announces nothing.
			Reply("\"user_achievements\":[{\"achievement_id\":77,\"progress\":5,\"max_progress\":5,\"speech_open\":[{\"commander\":\"kane\",\"text\":\"New orders.\"}]}]");
			// Progress 5 of 5 now makes it ready, but its speech has already been viewed.
			Assert.True(Managers.Achievement.hasReadyAchievements());
			Managers.ScreenMgr.NavigateTo(TScreen.Base, true);
			Game.Until(() => Application.loadedLevelName == "BaseScreen" && Managers.ScreenMgr.CurrentScreen == TScreen.Base);
			// Two more frames give a speech dialog time to open before checking that it did not.
			Game.Frames(2);
			Assert.False(dialog.isOpen() && dialog.messageLabel.text == "New orders.");
		}
		finally
		{
			Messenger.RemoveListener("ACHIEVEMENTS_UPDATED", onUpdated);
		}
	}

	[Fact]
	public void AWonBattlesAchievementIsShownClaimedAndTheAskedNavigationRuns()
	{
		BattleTests.Ready();
		using (BattleTests.Watch w = new BattleTests.Watch())
		{
			BattleTests.Hunt("1000001");
			BattleTests.Scene s = BattleTests.Load();
			Game.Until(() => w.Started.Count == 1 && BattleTests.HandShows(s, w.Started[0]));
			// Plays the first hand card each turn until the battle has an outcome. Outcome 1 is
			// then asserted.
			while (w.Updated.Count == 0 || w.Last.Outcome == 0)
			{
				int n = w.Updated.Count;
				s.Hand.OnChooseHandCard(s.Hand.CardSlots[0].getUID());
				Game.Until(() => w.Updated.Count > n && (w.Last.Outcome != 0 || BattleTests.HandShows(s, w.Last)), 120);
			}
			Assert.Equal(1, w.Last.Outcome);
			Game.Until(() => s.Outcome.isOpen(), 60);
			s.Outcome.OKButtonTapped();
			AchievementPopup popup = (AchievementPopup)Object.FindObjectOfType(typeof(AchievementPopup));
			Assert.True(popup.isShowing());
			Assert.Equal("First Victory: +200 credits", popup.messageLabel.text);
			// The way to Base waits for the claim.
			Game.Frames(90);
			Assert.Equal("CombatScreen", Application.loadedLevelName);
			int gold = Managers.Player.Gold;
			// Pressing the popup's first button claims it: the 200 credits are added, and
			// achievement 1 leaves the open list.
			Assert.True(popup.GetComponentsInChildren<tk2dButton>()[0].Press());
			Game.Until(Game.OnBase);
			Assert.False(popup.isOpen());
			Assert.Equal(gold + 200, Managers.Player.Gold);
			Assert.DoesNotContain(Managers.Achievement.getAchievements(), a => ((ServiceAchievementData)a).achievement_id == 1);
		}
	}
}
