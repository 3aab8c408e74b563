/*
 * Checks the game's services by watching what they print to the console and what they change in
 * PlayerPrefs, the audio sources and manager state. The tests cover analytics and app events, the
 * session count, music crossfades and mute, task notifications, the debug buttons and asset bundle
 * loading. Log replaces Console.Out for the length of a using block and passes every character on
 * to the previous writer. A test can therefore poll for a line while the output still shows.
 * Results that arrive on later frames are awaited with Game.Until.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

public class ServicesTests
{
	// Tees the console (what the stand-ins and the server log) while a test watches it.
	private sealed class Log : TextWriter
	{
		/// <summary>
		/// Field initializers run before the constructor's SetOut, so this holds the previous
		/// writer, which Dispose puts back.
		/// </summary>
		private readonly TextWriter _out = Console.Out;
		private readonly StringBuilder _seen = new StringBuilder();

		public Log() { Console.SetOut(this); }
		public override Encoding Encoding { get { return Encoding.UTF8; } }
		/// <summary>
		/// Appends under the lock that Line also takes, so a snapshot is never read in the middle
		/// of a write from another thread.
		/// </summary>
		public override void Write(char c) { lock (_seen) _seen.Append(c); _out.Write(c); }
		public override void Write(string s) { lock (_seen) _seen.Append(s); _out.Write(s); }
		protected override void Dispose(bool disposing) { Console.SetOut(_out); }

		// True when one logged line holds every part.
		public bool Line(params string[] parts)
		{
			string text;
			lock (_seen) text = _seen.ToString();
			return text.Split('\n').Any(l => parts.All(l.Contains));
		}
	}

	[Fact]
	public void AnalyticsEventsReachTheServerAndKongregate()
	{
		Game.Ready();
		using (Log log = new Log())
		{
			Managers.Analytics.logCortexEvent("tutorial", "7", "42");
			Managers.Analytics.SendPaymentEvent("4.99");
			Managers.Analytics.SendKongAPIStat("wins", 3);
			Managers.Analytics.StartSale("gold_pack", 5);
			Managers.Analytics.FinishSaleSuccess("t1", "gold", 10, 20, 0);
			// The cortex event's server log line comes later, so the test waits for it. The other
			// four lines must be there by then.
			Game.Until(() => log.Line("event logged:", "event_name=tutorial", "sub_category=7", "item_id=42"));

			Assert.True(log.Line("Kongregate analytics event Sale", "\"4.99\":\"USD\""));
			Assert.True(log.Line("Kongregate stat wins = 3"));
			Assert.True(log.Line("start purchase gold_pack x1"));
			Assert.True(log.Line("finish purchase SUCCESS t1", "\"hard_currency_change\":10", "\"soft_currency_change\":20"));
		}
	}

	[Fact]
	public void PauseResumeAndQuitSendAppEventsAndCountOneSessionPerFiveSeconds()
	{
		GameObject managers = Game.Ready();
		using (Log log = new Log())
		{
			// Sleeping just over five seconds makes the first pause end a session long enough to
			// count. The second pause and resume come right after it and must not add a session.
			Thread.Sleep(5100);
			int sessions = PlayerPrefs.GetInt("session_count", 0);
			// SendMessage calls OnApplicationPause on the managers object the way the engine does
			// when the app is backgrounded and brought back.
			managers.SendMessage("OnApplicationPause", true);
			managers.SendMessage("OnApplicationPause", false);
			Assert.Equal(sessions + 1, PlayerPrefs.GetInt("session_count"));
			managers.SendMessage("OnApplicationPause", true);
			managers.SendMessage("OnApplicationPause", false);
			Assert.Equal(sessions + 1, PlayerPrefs.GetInt("session_count"));
			Managers.Initialization.SendMessage("OnApplicationQuit");

			// Expects three app events: the pause with focus=0 and a session length, the resume
			// with focus=1 and the background time, and the quit with closed=1.
			Game.Until(() => log.Line("event_name=app_event", "focus=0", "session_length=")
				&& log.Line("event_name=app_event", "focus=1", "time_in_background=")
				&& log.Line("event_name=app_event", "closed=1", "session_length="));
		}
		// the music's resume fade ends
		Game.Frames(130);
	}

	[Fact]
	public void EachScreensMusicCrossfadesAndTheSettingsMute()
	{
		Game.Ready();
		AudioManager audio = Managers.Audio;
		AudioSource[] music = { audio.musicSource, audio.musicSource2 };
		// Loads each test clip from ServicesTests/ and registers it under Audio/, where the audio
		// manager looks, so the manager plays these clips.
		Func<string, AudioClip> clip = path =>
		{
			AudioClip c = (AudioClip)Resources.Load("ServicesTests/" + path, typeof(AudioClip));
			EngineHost.RegisterResource("Audio/" + path, c);
			return c;
		};
		AudioClip base_ = clip("Music/" + audio.BGMusic), combat = clip("Music/" + audio.BGCombat), boss = clip("Music/" + audio.BGBoss);
		AudioClip victory = clip("Music/" + audio.BGVictory), defeat = clip("Music/" + audio.BGDefeat), click = clip("servicestests_click");
		// Gives the music source playing that clip, or null when neither source plays it.
		Func<AudioClip, AudioSource> on = c => music.FirstOrDefault(s => s.clip == c && s.isPlaying);

		Managers.ScreenMgr.NavigateTo(TScreen.Battle, false, "boss");
		Game.Until(() => Managers.ScreenMgr.CurrentScreen == TScreen.Battle);
		// Seventy frames let the fade-in reach full volume.
		Game.Frames(70);
		Assert.Equal(1f, on(boss).volume);

		Managers.ScreenMgr.NavigateTo(TScreen.Combat, false, "regular");
		Game.Frames(10);
		// Ten frames into the crossfade both tracks play, and their volumes add up to 1 within
		// three decimals, for example 0.3 rising against 0.7 falling.
		Assert.InRange(on(combat).volume, 0.1f, 0.99f);
		Assert.Equal(1f, on(combat).volume + on(boss).volume, 3);
		Game.Frames(60);
		Assert.Equal(1f, on(combat).volume);
		// After the fade the old track is stopped, not only silent.
		Assert.Null(on(boss));
		audio.PlayCombatMusic();
		// Asking for combat music while it already plays does not start the second source.
		Assert.Equal(1, music.Count(s => s.isPlaying));

		audio.PlayVictoryMusic();
		Game.Frames(70);
		Assert.Equal(1f, on(victory).volume);
		audio.PlayDefeatMusic();
		Game.Frames(70);
		Assert.Equal(1f, on(defeat).volume);
		Managers.ScreenMgr.NavigateTo(TScreen.Base);
		// Waits for both the screen switch and the base track to reach full volume.
		Game.Until(() => Managers.ScreenMgr.CurrentScreen == TScreen.Base && on(base_) != null && on(base_).volume == 1f);
		Assert.Equal(1, music.Count(s => s.isPlaying));

		audio.soundfxSource.Stop();
		audio.PlaySound("servicestests_click");
		// A name found in the sound bank plays on soundfxSource.
		Assert.True(audio.soundfxSource.isPlaying && audio.soundfxSource.clip == click);
		using (Log log = new Log())
		{
			audio.PlaySound("servicestests_nope");
			Assert.True(log.Line("Missing sound: servicestests_nope"));
			// An unknown name is logged and not stored in SoundBank.
			Assert.False(audio.SoundBank.ContainsKey("servicestests_nope"));
		}

		try
		{
			audio.soundfxSource.Stop();
			// Turning off both player settings mutes both channels, so a sound request then does
			// not play.
			Managers.Player.SoundSetting = false;
			Managers.Player.MusicSetting = false;
			Assert.True(audio.SoundMuted && audio.MusicMuted);
			audio.PlaySound("servicestests_click");
			Assert.False(audio.soundfxSource.isPlaying);
		}
		finally
		{
			Managers.Player.SoundSetting = true;
			Managers.Player.MusicSetting = true;
			// Gives the unmuted music a few frames before the mute flags are checked again.
			Game.Frames(30);
		}
		Assert.False(audio.SoundMuted || audio.MusicMuted);
	}

	[Fact]
	public void RunningTasksScheduleTheirNotificationsReplacingTheEarlierOnes()
	{
		Game.Ready();
		ServiceCardData unit = Managers.Deck.Inventory[0];
		long now = Managers.GameTime.seconds;
		int oldGenerator = PlayerPrefs.GetInt("notification.generator", 0);
		// Three tasks end 600, 300 and 120 seconds after the server time, and the bank was last
		// collected now. Parsing this reply through APIResponse is what schedules the
		// notifications.
		string reply = "{\"result\":true,\"message\":\"\",\"version\":\"" + Managers.Initialization.Version + "\",\"time\":" + now + ",\"common_fields\":{},\"user_tasks\":{\"forge_item\":1,\"forge_end_time\":" + (now + 600)
			+ ",\"base_upgrade_index\":5,\"base_upgrade_end_time\":" + (now + 300) + ",\"unit_upgrade_index\":" + unit.UnitIndex + ",\"unit_upgrade_end_time\":" + (now + 120)
			+ ",\"bank_amount\":0,\"last_collect_time\":" + now + "}}";
		try
		{
			using (Log log = new Log())
			{
				new APIResponse(new JSONObject(reply));
				string card = Managers.Card.GetCardByID(unit.CardID).Name;
				// Builds the expected log prefix from the notification number stored under
				// notification.<key> in PlayerPrefs.
				Func<string, string> id = key => "scheduleNotification #" + PlayerPrefs.GetInt("notification." + key) + " in ";

				// Each delay is the end time minus now, for example forge_end_time = now + 600
				// gives 600s.
				Assert.True(log.Line(id("fusion") + "600s: Your Heavy Tank fusion has completed!"));
				Assert.True(log.Line(id("research") + "300s: Your Sensors research has completed."));
				Assert.True(log.Line(id("unit_upgrade") + "120s: Your " + card + " upgrade has completed."));
				// The generator delay is whatever the upgrade manager computes until the bank is
				// full.
				Assert.True(log.Line(id("generator") + Managers.Upgrade.getTimeUntilBankIsFull() + "s: Your Generator is full.  Claim your credits!"));
				// The new generator notification replaces the old one: its stored number changes
				// and, if there was an earlier one, its cancel is logged.
				Assert.NotEqual(oldGenerator, PlayerPrefs.GetInt("notification.generator"));
				if (oldGenerator > 0)
					Assert.True(log.Line("cancelNotification #" + oldGenerator));
			}
		}
		finally
		{
			// Cancels the task notifications and refetches the init data, waiting for a new
			// taskData object so later tests see the server's tasks again.
			foreach (string key in new[] { "fusion", "research", "unit_upgrade" })
				Zaldatra.Utils.AppUtil.cancelNotification(key);
			ServiceUserTaskData mine = Managers.Player.taskData;
			Managers.Initialization.ForceRefresh();
			Game.Until(() => Managers.Player.taskData != mine);
		}
	}

	[Fact]
	public void DebugButtonsChangeCurrencyThroughTheServerSetFlagsFightAndReset()
	{
		Game.Ready();
		DebugController debug = Host.Blank<DebugController>("DebugController", null);
		// One frame lets the controller's startup fill the user ID slot.
		Game.Frames(1);
		Assert.Equal(Managers.Authentication.UserID, debug.UserIDSlot.text);

		int gold = Managers.Player.Gold, bonds = Managers.Player.WarBonds, salvage = Managers.Player.SalvagePoints;
		// Each add goes through the server, so the test waits until the value has risen by 1000.
		debug.AddGoldTapped();
		Game.Until(() => Managers.Player.Gold == gold + 1000);
		debug.AddWarBondsTapped();
		Game.Until(() => Managers.Player.WarBonds == bonds + 1000);
		debug.AddSalvagePointsTapped();
		Game.Until(() => Managers.Player.SalvagePoints == salvage + 1000);
		using (Log log = new Log())
		{
			debug.ResetDailyBonusTapped();
			Game.Until(() => log.Line("resetDailyBonus -> {\"result\":true") && log.Line("Force Refresh init data"));
		}

		// Quality taps write straight to PlayerPrefs, and the reset brings both values back to a
		// sum of 0.
		debug.onTapClouds2();
		debug.onTapHeli1();
		Assert.Equal(2, PlayerPrefs.GetInt("quality.clouds"));
		Assert.Equal(1, PlayerPrefs.GetInt("quality.heli"));
		debug.onTapResetQuality();
		Assert.Equal(0, PlayerPrefs.GetInt("quality.clouds") + PlayerPrefs.GetInt("quality.heli"));

		// Cleared first, so the wait can only end on the new fight's data.
		Managers.Combat.LastCombatData = null;
		debug.onTapFight1();
		Game.Until(() => Managers.Combat.LastCombatData != null && Managers.ScreenMgr.CurrentScreen == TScreen.Combat);
		Assert.Equal("1000001", Managers.Combat.LastCombatData.DefenderID);
		Managers.Combat.ForfeitBattle();
		// Waits until the forfeited battle has an outcome before leaving Combat.
		Game.Until(() => Managers.Combat.LastCombatData.Outcome != 0);

		debug = Host.Blank<DebugController>("DebugController", null);
		debug.onTapReturn();
		Game.Until(() => Managers.ScreenMgr.CurrentScreen == TScreen.Base);

		// Reset account: the restart makes a new account and lands on Base as it.
		string old = Managers.Authentication.UserID;
		Host.Blank<DebugController>("DebugController", null).ResetAccountTapped();
		// Game.Restart brings the managers up again after the account reset.
		Game.Restart();
		Assert.NotEqual(old, Managers.Authentication.UserID);
		// The new account's default name is "Commander " followed by its user ID.
		Assert.Equal("Commander " + Managers.Authentication.UserID, Managers.Player.PlayerName);

		Host.Blank<DebugController>("DebugController", null).ForceReloadTapped();
		// lastversion is removed as soon as the tap happens; ResetScreen follows later.
		Assert.False(PlayerPrefs.HasKey("lastversion"));
		Game.Until(() => Managers.ScreenMgr.CurrentScreen == TScreen.ResetScreen);
	}

	[Fact]
	public void BundlesOfTheInitReplyLoadFromTheServerAndHandBackAssets()
	{
		Game.Ready();
		AssetBundleManager bundles = Managers.AssetBundles;
		// Bundle 2 loads by itself after startup, and bundle 9 is not loaded.
		Game.Until(() => bundles.isBundleLoaded(2));
		Assert.False(bundles.isBundleLoaded(9));

		List<Transform> got = new List<Transform>();
		// The request for bundle 9 must never call back: exactly one callback is expected in all.
		bundles.loadAsset("rock", 9, (n, t) => got.Add(t));
		// FlushMemory unloads the loaded bundles, so the request for bundle 2 has to load it
		// again.
		bundles.FlushMemory();
		Assert.False(bundles.isBundleLoaded(2));
		bundles.loadAsset("rock", 2, (n, t) => got.Add(t));
		Game.Until(() => got.Count > 0);
		// Two more frames give any late callback time to arrive before Single is checked.
		Game.Frames(2);

		Assert.Single(got);
		Assert.Equal("rock", got[0].name);
		Assert.True(bundles.isBundleLoaded(2));
		// Destroys the instance that was handed back, so it does not stay in the scene.
		UnityEngine.Object.Destroy(got[0].gameObject);
	}
}
