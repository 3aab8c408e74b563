/*
 * Drives ScreenManager through real scene loads and checks the state each navigation leaves
 * behind: the loaded scene, the music that plays, the screen parameters, the SCREEN_LOADED count
 * and other broadcast messages. Every test starts with Game.Ready and hooks Messenger listeners.
 * Every test's finally block calls Home and removes its listeners, so the next test starts on Base
 * with no popup open. Navigation finishes over later frames, so the tests wait with Game.Until or
 * Game.Frames instead of asserting right after a call. Clip makes sure a track can be resolved,
 * and Music reads both music sources.
 */
using System.Collections.Generic;
using Tyrant.Data;
using Tyrant.Utils;
using _MessengerCallbacks;
using UnityEngine;
using Xunit;

public class ScreenTests
{
	// The clip each music name gives, put under Audio/Music as a build's resources would hold it.
	static AudioClip Clip(string name)
	{
		AudioClip clip = Resources.Load("Audio/Music/" + name) as AudioClip;
		if (clip == null)
		{
			clip = (AudioClip)Resources.Load("Tests/Music/" + name, typeof(AudioClip));
			EngineHost.RegisterResource("Audio/Music/" + name, clip);
		}
		return clip;
	}

	// Names of the music tracks playing now.
	static string Music()
	{
		AudioManager a = Managers.Audio;
		string s = "";
		foreach (AudioSource src in new AudioSource[] { a.musicSource, a.musicSource2 })
			if (src.isPlaying)
				s += (s == "" ? "" : "+") + src.clip.name;
		return s;
	}

	// Back on Base with no popup open (the Base load may bring up the tutorial's dialog).
	static void Home()
	{
		ScreenManager sm = Managers.ScreenMgr;
		if (sm.CurrentScreen != TScreen.Base || Application.loadedLevelName != "BaseScreen")
			sm.NavigateTo(TScreen.Base, true);
		Game.Until(Game.OnBase);
		Game.Frames(2);
		while (sm.IsPopupOpen)
		{
			sm.CloseActivePopup();
			Game.Frames(1);
		}
	}

	[Fact]
	public void NavigateToLoadsEachScreensSceneWithItsMusicAndParams()
	{
		Game.Ready();
		ScreenManager sm = Managers.ScreenMgr;
		// The expected tracks come from the audio manager's own default, combat and boss names,
		// loaded through Clip so the game can find them.
		string def = Clip(Managers.Audio.BGMusic).name, fight = Clip(Managers.Audio.BGCombat).name, boss = Clip(Managers.Audio.BGBoss).name;
		// The marker is played before every row, so a row with null music can be checked as
		// unchanged: the marker must still be the only track.
		AudioClip marker = Clip("test_marker");
		int loads = 0;
		Callback onLoaded = () => loads++;
		Messenger.AddListener("SCREEN_LOADED", onLoaded);
		// The tutorial's screen event, seen through a completion flag of the running tutorial.
		Tutorial tut = Managers.Tutorial.Disabled ? null : Managers.Tutorial.CurrentTutorial;
		// Matched against the screen event with value Fusion, which the table visits. It is added
		// only while a tutorial runs and is removed in finally, leaving that tutorial's completion
		// list as it was.
		TutorialFlaqReq seen = new TutorialFlaqReq { ID = "screen", Key = "", Value = "Fusion", Popup = "" };
		if (tut != null)
			tut.Completion.Add(seen);
		try
		{
			// screen, param, scene, music (null: unchanged), param key, param value
			object[][] table =
			{
				new object[] { TScreen.Combat, "boss", "CombatScreen", boss, null, null },
				new object[] { TScreen.Map, "", "MapScreen", null, null, null },
				new object[] { TScreen.Home, "", "HomeScreen", def, null, null },
				new object[] { TScreen.Battle, "", "BattleScreen", fight, null, null },
				new object[] { TScreen.Sandbox, "", "SandboxScreen", null, null, null },
				new object[] { TScreen.EditDeck, "", "HomeScreen", def, "edit", "1" },
				new object[] { TScreen.Combat, "", "CombatScreen", fight, null, null },
				new object[] { TScreen.DebugScreen, "", "DebugScreen", null, null, null },
				new object[] { TScreen.Commander, "", "CommanderScreen", def, null, null },
				new object[] { TScreen.Battle, "boss", "BattleScreen", boss, null, null },
				new object[] { TScreen.ResetScreen, "", "ResetScreen", null, null, null },
				new object[] { TScreen.Mission, "", "MissionScreen", def, null, null },
				new object[] { TScreen.LostConnection, "", "LostConnection", null, null, null },
				new object[] { TScreen.Hunting, "", "HuntingScreen", def, null, null },
				new object[] { TScreen.Store, "", "StoreScreen", def, null, null },
				new object[] { TScreen.Upgrade, "", "UpgradeScreen", def, null, null },
				new object[] { TScreen.Fusion, "12", "UpgradeScreen", def, "fusion", "12" },
				new object[] { TScreen.Guild, "", "GuildScreen", def, null, null },
				new object[] { TScreen.Base, "", "BaseScreen", def, null, null },
			};
			foreach (object[] row in table)
			{
				TScreen screen = (TScreen)row[0];
				// Waiting until the marker alone plays clears the previous row's music, so this
				// row's music can be told apart.
				Managers.Audio.PlayMusic(marker);
				Game.Until(() => Music() == marker.name);
				TScreen before = sm.CurrentScreen;
				int n = loads;

				Assert.True(sm.NavigateTo(screen, false, (string)row[1]), screen + " refused");
				// An accepted NavigateTo returns true but does not switch CurrentScreen at once.
				// The switch comes on a later frame, and by then the fade overlay must be fully
				// transparent.
				Assert.Equal(before, sm.CurrentScreen);
				Game.Until(() => sm.CurrentScreen == screen);
				Assert.Equal(0f, sm.FadeToBlackBG.color.a);
				Game.Frames(3);

				// Exactly one load per row. For example, EditDeck must give HomeScreen, the
				// default music and the single parameter edit=1. Combat with "boss" must give the
				// boss track, and Combat with "" the combat track.
				Assert.Equal(n + 1, loads);
				Assert.Equal((string)row[2], Application.loadedLevelName);
				Assert.Equal((string)row[3] ?? marker.name, Music());
				Assert.Equal(row[4] == null ? 0 : 1, sm.ScreenParams.Count);
				if (row[4] != null)
					Assert.Equal((string)row[5], sm.ScreenParams[(string)row[4]]);
			}
			// Checked after the whole table has run, so the Fusion row has been visited.
			if (tut != null)
				Assert.True(seen.Satisfied);
		}
		finally
		{
			Home();
			Messenger.RemoveListener("SCREEN_LOADED", onLoaded);
			if (tut != null)
				tut.Completion.Remove(seen);
		}
	}

	[Fact]
	public void NavigateToTheShownScreenIsRefusedUnlessForced()
	{
		Game.Ready();
		ScreenManager sm = Managers.ScreenMgr;
		int away = 0, loads = 0;
		Callback onAway = () => away++, onLoaded = () => loads++;
		Messenger.AddListener("SCREEN_NAVIGATING_AWAY", onAway);
		Messenger.AddListener("SCREEN_LOADED", onLoaded);
		try
		{
			// Base is already shown, so a non-forced request is refused, and over 150 frames
			// neither NAVIGATING_AWAY nor LOADED is sent.
			Assert.False(sm.NavigateTo(TScreen.Base));
			Game.Frames(150);
			Assert.Equal(0, away + loads);

			// Forcing reloads the shown screen, and NAVIGATING_AWAY is sent before the call
			// returns.
			Assert.True(sm.NavigateTo(TScreen.Base, true));
			// Another request while the screen loads is dropped: one load, and it lands.
			Assert.False(sm.NavigateTo(TScreen.Map));
			Assert.Equal(1, away);
			Game.Until(() => loads == 1);
			// The extra 90 frames confirm that the dropped Map request never starts a second load.
			Game.Frames(90);
			Assert.Equal(1, loads);
			Assert.Equal(TScreen.Base, sm.CurrentScreen);
		}
		finally
		{
			Home();
			Messenger.RemoveListener("SCREEN_NAVIGATING_AWAY", onAway);
			Messenger.RemoveListener("SCREEN_LOADED", onLoaded);
		}
	}

	[Fact]
	public void NavigateToWhileAnAchievementIsPendingRunsOnceBothPopupStacksEmpty()
	{
		Game.Ready();
		ScreenManager sm = Managers.ScreenMgr;
		int shown = 0;
		Callback<List<DataObject>> onCompleted = list => shown++;
		Messenger<List<DataObject>>.AddListener("ACHIEVEMENTS_COMPLETED", onCompleted);
		Popup modal = null;
		Popup plain = Host.Blank<Popup>("TestPlain", null);
		plain.IsModal = false;
		try
		{
			// A reported achievement turns the next NavigateTo into an ACHIEVEMENTS_COMPLETED
			// broadcast and a popup, so that call returns false. The counter is reset first, so
			// only the broadcast from NavigateTo is counted.
			Managers.Achievement.UpdateCompleted(new List<ServiceAchievementData> { new ServiceAchievementData { achievement_id = 901 } });
			shown = 0;
			Assert.False(sm.NavigateTo(TScreen.Store));
			Assert.Equal(1, shown);

			// The achievement popup came up, another one over it; the list is then spent.
			modal = (Popup)Object.FindObjectOfType(typeof(AchievementPopup));
			Assert.True(modal.isOpen());
			sm.Open(plain);
			// With the pending list emptied, only the open popups can still hold back the Store
			// navigation.
			Managers.Achievement.UpdateCompleted(new List<ServiceAchievementData>());
			Game.Frames(150);
			Assert.Equal(TScreen.Base, sm.CurrentScreen);

			sm.Close(plain);
			Game.Frames(150);
			// Closing the top popup is not enough while the achievement popup stays open.
			Assert.Equal(TScreen.Base, sm.CurrentScreen);

			sm.Close(modal);
			// When the last popup closes, the held Store navigation runs without a new call.
			Game.Until(() => sm.CurrentScreen == TScreen.Store);
			Assert.Equal("StoreScreen", Application.loadedLevelName);
		}
		finally
		{
			Messenger<List<DataObject>>.RemoveListener("ACHIEVEMENTS_COMPLETED", onCompleted);
			// Empties the pending achievements so the next navigation in later tests is not turned
			// into a popup.
			Managers.Achievement.UpdateCompleted(new List<ServiceAchievementData>());
			Home();
			Object.Destroy(plain.gameObject);
		}
	}

	[Fact]
	public void NavigateToDuringTheStartupLoadingIsCarriedOutOnceReady()
	{
		Game.Ready();
		ScreenManager sm = Managers.ScreenMgr;
		bool shut = false;
		Callback onShut = () => shut = true;
		Messenger.AddListener("MANAGERS_SHUTDOWN", onShut);
		try
		{
			// As ResetController does.
			Managers.ForceShutdown();
			// Waits for the shutdown broadcast so startup does not begin while shutdown is still
			// running.
			Game.Until(() => shut);
			Managers.ForceStartup();
			// Started comes before Managers.IsReady. A request made in that gap is refused now,
			// but it is kept.
			Game.Until(() => sm.Status == TManagerStatus.Started);

			Assert.False(sm.NavigateTo(TScreen.Store));
			Game.Until(() => Managers.IsReady);
			// Just as the managers become ready, the screen has not switched yet. The kept request
			// then runs by itself.
			Assert.NotEqual(TScreen.Store, sm.CurrentScreen);
			Game.Until(() => sm.CurrentScreen == TScreen.Store);
			Assert.Equal("StoreScreen", Application.loadedLevelName);
		}
		finally
		{
			Home();
			Messenger.RemoveListener("MANAGERS_SHUTDOWN", onShut);
		}
	}

	[Fact]
	public void NavigateBackAsksToSurrenderInCombatAndLeavesTheMapForBase()
	{
		Game.Ready();
		ScreenManager sm = Managers.ScreenMgr;
		bool disabled = Managers.Tutorial.Disabled;
		int back = 0;
		Callback onBack = () => back++;
		Messenger.AddListener("BACK_BUTTON_PRESSED", onBack);
		try
		{
			sm.NavigateTo(TScreen.Combat);
			Game.Until(() => sm.CurrentScreen == TScreen.Combat);
			// In Combat, back only broadcasts BACK_BUTTON_PRESSED once, and the screen stays the
			// same.
			sm.NavigateBack();
			Game.Frames(3);
			Assert.Equal(1, back);
			Assert.Equal(TScreen.Combat, sm.CurrentScreen);

			// Out of the tutorial; in it (or on another screen) the back key quits, which ends this process.
			Managers.Tutorial.Disabled = true;
			sm.NavigateTo(TScreen.Map);
			Game.Until(() => sm.CurrentScreen == TScreen.Map);
			Assert.False(Managers.Tutorial.InTutorial);
			sm.NavigateBack();
			// From the map, back loads Base without the broadcast, so the count stays at 1.
			Game.Until(() => sm.CurrentScreen == TScreen.Base);
			Assert.Equal("BaseScreen", Application.loadedLevelName);
			Assert.Equal(1, back);
		}
		finally
		{
			Home();
			Messenger.RemoveListener("BACK_BUTTON_PRESSED", onBack);
			// Restores the tutorial flag read at the start.
			Managers.Tutorial.Disabled = disabled;
		}
	}
}
