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
		new GetVersionResponse(new JSONObject("{\"result\":true,\"message\":\"\",\"version\":\"" + Managers.Initialization.Version + "\"," + fields + "}"));
	}

	[Fact]
	public void ServerListAndOwnSpeechShowOnceOnBase()
	{
		Game.Ready();
		// The server's open achievements came with its replies.
		List<DataObject> open = Managers.Achievement.getAchievements();
		Assert.NotNull(open);
		Assert.All(open, a => Assert.InRange(((ServiceAchievementData)a).achievement_id, 1, 4));

		int updated = 0;
		Callback onUpdated = () => updated++;
		Messenger.AddListener("ACHIEVEMENTS_UPDATED", onUpdated);
		try
		{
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
			Assert.True(Managers.Achievement.hasReadyAchievements());
			Managers.ScreenMgr.NavigateTo(TScreen.Base, true);
			Game.Until(() => Application.loadedLevelName == "BaseScreen" && Managers.ScreenMgr.CurrentScreen == TScreen.Base);
			Game.Frames(2);
			Assert.False(dialog.isOpen() && dialog.messageLabel.text == "New orders.");
		}
		finally
		{
			Messenger.RemoveListener("ACHIEVEMENTS_UPDATED", onUpdated);
		}
	}

	[Fact]
	public void CompletedIsBroadcastClaimedAndHoldsNavigationUntilPopupsClose()
	{
		Game.Ready();
		Popup shown = Host.Blank<Popup>("AchievementPopup", null);
		List<int> completedIds = new List<int>();
		int updated = 0;
		Callback<List<DataObject>> onCompleted = list =>
		{
			foreach (ServiceAchievementData a in list) completedIds.Add(a.achievement_id);
			if (!shown.isOpen()) shown.OpenPopup();
		};
		Callback onUpdated = () => updated++;
		Messenger<List<DataObject>>.AddListener("ACHIEVEMENTS_COMPLETED", onCompleted);
		Messenger.AddListener("ACHIEVEMENTS_UPDATED", onUpdated);
		try
		{
			Reply("\"completed_achievements\":[{\"achievement_id\":3,\"progress\":1,\"max_progress\":1}]");
			Assert.Equal(new[] { 3 }, completedIds);
			Assert.True(Managers.Achievement.HasCompleted);

			// A navigation while a completion is pending announces it again and waits.
			Assert.False(Managers.ScreenMgr.NavigateTo(TScreen.Store));
			Assert.Equal(new[] { 3, 3 }, completedIds);
			Game.Frames(3);
			Assert.Equal(TScreen.Base, Managers.ScreenMgr.CurrentScreen);

			// The popup claims it through the server; the server's reply carries no pending completion.
			Managers.Achievement.completeAchievement(3);
			Game.Until(() => updated > 0);
			Assert.False(Managers.Achievement.HasCompleted);
			Assert.Equal(TScreen.Base, Managers.ScreenMgr.CurrentScreen);

			shown.ClosePopup();
			Game.Until(() => Managers.ScreenMgr.CurrentScreen == TScreen.Store && Application.loadedLevelName == "StoreScreen");
		}
		finally
		{
			Messenger<List<DataObject>>.RemoveListener("ACHIEVEMENTS_COMPLETED", onCompleted);
			Messenger.RemoveListener("ACHIEVEMENTS_UPDATED", onUpdated);
			Object.Destroy(shown.gameObject);
		}
	}
}
