/*
 * Tests that drive the game's start from boot to the Base screen, and what happens around it: a
 * refused init reply, Kongregate ready and token events, the reset screen's shutdown and restart,
 * the review prompt, timed refreshes, a changed data version and a newer client version. The tests
 * share game state through the static Managers and GameData, so each test either puts back what it
 * changed (ForceStartup, Game.Restart, fields reset in finally) or ends on the Base screen. Hand
 * calls a manager's non-public reply handler directly. Log captures console output while an action
 * runs. Run starts a dotnet program and collects its output, and Text reads that output.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using _MessengerCallbacks;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartReachesReadyOnBaseWithTheServersData()
	{
		// On a device whose region writes decimals with a comma, the server's rates read as sent.
		_ = Game.ServerUrl;
		// The invariant culture is read-only, so it is cloned to get an editable copy. With a
		// comma as the decimal separator and a dot as the group separator, float.Parse("1.5") in
		// this culture gives 15, not 1.5.
		CultureInfo culture = CultureInfo.CurrentCulture, comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		CultureInfo.CurrentCulture = comma;
		GameObject boot;
		try
		{
			// Only Ready runs under the comma culture; the finally puts the old culture back even
			// when Ready throws, so later tests are not parsed with commas.
			boot = Game.Ready();
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
		// The expected rate is parsed invariantly from the config string, so any culture-dependent
		// parse inside the store would make the two values differ.
		Assert.Equal(float.Parse((string)GameData.Config["sc_e"], CultureInfo.InvariantCulture), Managers.Store.SC_EXP);

		// Every GameManager under the boot object must be Started; the message names the first one
		// that is not, with its status.
		foreach (GameManager m in boot.GetComponentsInChildren<GameManager>())
			Assert.True(m.Status == TManagerStatus.Started, m.GetType().Name + " is " + m.Status);
		Assert.False(Managers.ScreenMgr.LoadingBG.gameObject.activeSelf);
		Assert.False(string.IsNullOrEmpty(Managers.Player.PlayerName));
		Assert.True(Managers.Player.Gold > 0);
		Assert.NotEmpty(Managers.Deck.getDecks());
		Assert.NotNull(Managers.Card.GetCardByID(Managers.Deck.Inventory[0].CardID));

		// The README's start: the server stand-in and the host as two programs.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		StringBuilder log = new StringBuilder();
		// The server's output is read but dropped (null log); only the host's lines are collected
		// and searched.
		using (Process server = Run("GameServer.dll --port " + port, null))
		using (Process host = Run("Host.dll --server http://127.0.0.1:" + port + "/ --seconds 60", log))
		{
			Stopwatch clock = Stopwatch.StartNew();
			// Polls every 100 ms until the host exits, 60 s pass, or the BaseScreen line shows up;
			// both processes are then killed, whether or not the line appeared.
			while (!host.HasExited && clock.Elapsed.TotalSeconds < 60 && !Text(log).Contains("Loading screen BaseScreen"))
				Thread.Sleep(100);
			host.Kill();
			server.Kill();
		}
		// The log is read only after both processes are killed, so the three markers must have
		// appeared within that window.
		string text = Text(log);
		Assert.Contains("MANAGERS_BECAME_READY", text);
		Assert.Contains("loading level: Base", text);
		Assert.Contains("Loading screen BaseScreen", text);
	}

	[Fact]
	public void InitGameRefusedIsSaidAndStartStopsThere()
	{
		// The managers are started and then shut down, and the test waits for Shutdown, so the
		// refusal below reaches an initialization manager that has stopped.
		Game.Ready();
		InitializationManager init = Managers.Initialization;
		Managers.ForceShutdown();
		Game.Until(() => init.Status == TManagerStatus.Shutdown);
		// Saved so the refusal can be shown to leave both the last reply and the session count
		// untouched.
		InitResponse last = init.LastResponse;
		int sessions = PlayerPrefs.GetInt("session_count", 0);

		// The reply carries the manager's current version, so only result false differs from a
		// normal reply.
		Hand(init, "OnStartupComplete", new InitResponse(new JSONObject("{\"result\":false,\"message\":\"Servers are down for a test.\",\"version\":\"" + init.Version + "\"}")));
		Game.Frames(10);

		Assert.True(Managers.ScreenMgr.DialogPopup.isOpen());
		Assert.Equal("Servers are down for a test.", Managers.ScreenMgr.DialogPopup.messageLabel.text);
		Assert.Equal(TManagerStatus.Shutdown, init.Status);
		Assert.Same(last, init.LastResponse);
		Assert.Equal(sessions, PlayerPrefs.GetInt("session_count", 0));
		Assert.False(Managers.IsReady);

		// Starts the managers again and waits for Base so later tests begin from a ready game.
		Managers.ForceStartup();
		Game.Until(Game.OnBase);
	}

	[Fact]
	public void KongReadyStartsTheManagersOnceAndATokenChangeRestarts()
	{
		Game.Ready();
		// The event handler is reached through SendMessage on the KongGameObject's GameObject.
		GameObject kong = ((KongGameObject)UnityEngine.Object.FindObjectOfType(typeof(KongGameObject))).gameObject;
		int ready = 0;
		Callback onReady = () => ready++;
		Managers.ForceShutdown();
		// Waits for both the Card and App managers to report Shutdown before the ready events are
		// sent.
		Game.Until(() => Managers.Card.Status == TManagerStatus.Shutdown && Managers.App.Status == TManagerStatus.Shutdown);
		Messenger.AddListener("MANAGERS_BECAME_READY", onReady);
		try
		{
			// Two READY events before Base is reached and a third after it must still raise
			// MANAGERS_BECAME_READY exactly once.
			kong.SendMessage("HandleKongregateEvent", "KONG_API_EVENT_READY");
			kong.SendMessage("HandleKongregateEvent", "KONG_API_EVENT_READY");
			Game.Until(Game.OnBase);
			kong.SendMessage("HandleKongregateEvent", "KONG_API_EVENT_READY");
			Game.Frames(30);
			Assert.Equal(1, ready);
		}
		finally
		{
			Messenger.RemoveListener("MANAGERS_BECAME_READY", onReady);
		}

		// One frame after the token change the ResetScreen level is loaded; Game.Restart brings
		// the game back for later tests.
		kong.SendMessage("HandleKongregateEvent", "KONG_API_EVENT_GAME_AUTH_TOKEN_CHANGED");
		Game.Frames(1);
		Assert.Equal("ResetScreen", Application.loadedLevelName);
		Game.Restart();
	}

	[Fact]
	public void ResetScreenShutsDownRestartsAndLandsOnBase()
	{
		GameObject boot = Game.Ready();
		GameManager[] managers = boot.GetComponentsInChildren<GameManager>();
		// A manager may be Shutdown only between two polls, so down[i] is OR-ed on every poll and
		// stays true once seen.
		bool[] down = new bool[managers.Length];
		int sessions = PlayerPrefs.GetInt("session_count", 0);
		// The game counts at most one session every 5 s.
		Thread.Sleep(5000);

		Managers.ScreenMgr.NavigateTo(TScreen.ResetScreen);
		Game.Until(() => Application.loadedLevelName == "ResetScreen");
		// The ResetController is added by hand on a new object once ResetScreen is loaded; it
		// drives the shutdown and restart watched below.
		Host.Named("ResetController", null).AddComponent<ResetController>();
		Game.Until(() =>
		{
			for (int i = 0; i < managers.Length; i++)
				down[i] |= managers[i].Status == TManagerStatus.Shutdown;
			return Game.OnBase();
		});

		Assert.DoesNotContain(false, down);
		// After the restart, each manager seen going down must be Started again.
		Assert.All(managers, m => Assert.Equal(TManagerStatus.Started, m.Status));
		Assert.Equal(TScreen.Base, Managers.ScreenMgr.CurrentScreen);
		Assert.Equal(sessions + 1, PlayerPrefs.GetInt("session_count", 0));
	}

	[Fact]
	public void ReadyAsksForAReviewWithTheAppManagersValues()
	{
		Game.Ready();
		AppManager app = Managers.App;
		app.reviewLaunchCount = 5;
		app.reviewHoursBetweenPrompts = 12;
		app.reviewTitle = "Enjoying the war?";
		app.reviewMessage = "Rate us, Commander.";
		try
		{
			string log = Log(() =>
			{
				Managers.ScreenMgr.NavigateTo(TScreen.ResetScreen);
				Game.Restart();
			});
			string asked = "askForReview: \"Enjoying the war?\" \"Rate us, Commander.\" after 5 launches, 12h first, every 12h";
			// Exactly one line may hold the request, so the restart asks once, with the values set
			// above.
			Assert.Single(log.Split('\n'), l => l.Contains(asked));
		}
		finally
		{
			// The finally writes fixed literals instead of values saved beforehand, so these must
			// match what AppManager holds on a fresh start.
			app.reviewLaunchCount = 3;
			app.reviewHoursBetweenPrompts = 48;
			app.reviewTitle = "Do you like this game?";
			app.reviewMessage = "Please review the game if you do!";
		}
	}

	[Fact]
	public void RefreshPastUpdateSecondsUpdatesTheGame()
	{
		Game.Ready();
		InitializationManager init = Managers.Initialization;
		int updated = 0;
		Callback onUpdated = () => updated++;
		Messenger.AddListener("INITIAL_DATA_UPDATED", onUpdated);
		try
		{
			// With UpdateSeconds at 3600, a refresh right after start raises no
			// INITIAL_DATA_UPDATED within 30 frames.
			init.Refresh();
			Game.Frames(30);
			Assert.Equal(0, updated);

			// An UpdateSeconds of -1 is exceeded by any elapsed time, so this refresh updates. It
			// is set back to 3600 right away so later refreshes don't also update, and the count
			// must then be exactly one.
			init.UpdateSeconds = -1;
			init.Refresh();
			init.UpdateSeconds = 3600;
			Game.Until(() => updated > 0);
			Game.Frames(30);
			Assert.Equal(1, updated);
		}
		finally
		{
			init.UpdateSeconds = 3600;
			Messenger.RemoveListener("INITIAL_DATA_UPDATED", onUpdated);
		}
	}

	[Fact]
	public void AChangedDataVersionResetsOutsideTheStore()
	{
		Game.Ready();
		string version = Managers.Initialization.Version;
		// The same reply with ".1" added to the current version, for example "v" becomes "v.1".
		string changed = "{\"result\":true,\"common_fields\":{},\"version\":\"" + version + ".1\"}";

		Managers.ScreenMgr.NavigateTo(TScreen.Store);
		Game.Until(() => Managers.ScreenMgr.CurrentScreen == TScreen.Store);
		// Constructing the APIResponse is enough for its version to be checked; the object itself
		// is discarded.
		new APIResponse(new JSONObject(changed));
		Game.Frames(2);
		// On the Store screen the new version is not taken: the level stays and the version is
		// unchanged.
		Assert.Equal("StoreScreen", Application.loadedLevelName);
		Assert.Equal(version, Managers.Initialization.Version);

		// Back in a ready game off the Store screen, the same reply sends the game to ResetScreen.
		Game.Ready();
		new APIResponse(new JSONObject(changed));
		Game.Frames(2);
		Assert.Equal("ResetScreen", Application.loadedLevelName);
		// The server still answers the old version: taken back before the restart.
		Managers.Initialization.CheckVersion(version);
		Game.Restart();
	}

	[Fact]
	public void ANewerClientVersionAsksForTheUpdateAndItsButtonRestartsOnce()
	{
		Game.Ready();
		InitializationManager init = Managers.Initialization;
		// The server data names client version 9. With UpdateSeconds at -1, every refresh fetches
		// data that asks for the update.
		GameData.Game["latest_client_version"] = 9;
		init.UpdateSeconds = -1;
		string log;
		try
		{
			// The refresh of each screen load brings a reply that asks for the update.
			log = Log(() =>
			{
				foreach (TScreen screen in new[] { TScreen.Store, TScreen.Base })
				{
					InitResponse last = init.LastResponse;
					Managers.ScreenMgr.NavigateTo(screen);
					// Each navigation must bring a new InitResponse object before the next screen
					// is tried.
					Game.Until(() => init.LastResponse != last);
				}
				// Pressing the alert's button once leads to ResetScreen; the extra frames let any
				// second restart show up.
				EtceteraAndroidManager.PressAlertButton();
				Game.Until(() => Application.loadedLevelName == "ResetScreen");
				Game.Frames(30);
			});
		}
		finally
		{
			// Puts back client version 8 and the 3600 s interval that the other tests rely on.
			GameData.Game["latest_client_version"] = 8;
			init.UpdateSeconds = 3600;
		}
		// Splitting on the alert text gives one more piece than there are matches, so 3 pieces
		// means 2 alerts, one per screen load.
		Assert.Equal(2, log.Split("showAlert: \"New Version\" \"A new update is available!  Please update now.\" [Update]").Length - 1);
		// Exactly one web view to the Play Store page built from ANDROID_BUNDLE, however many
		// alerts were shown.
		Assert.Single(log.Split('\n'), l => l.Contains("showWebView: https://play.google.com/store/apps/details?id=" + Managers.App.ANDROID_BUNDLE));
		Game.Restart();
	}

	static void Hand(object manager, string handler, object reply)
	{
		// Finds a private or protected instance method by name and calls it with the reply. A
		// wrong name makes GetMethod return null, and Invoke then fails; exceptions thrown by the
		// handler arrive wrapped in TargetInvocationException.
		manager.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(manager, new object[] { reply });
	}

	// The console while run runs: the stand-ins log what they are asked.
	static string Log(Action run)
	{
		// Swaps Console.Out for a StringWriter. The finally restores the real writer and echoes
		// the captured text to it, so the output still shows even when run throws; in that case
		// nothing is returned.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			run();
		}
		finally
		{
			Console.SetOut(console);
			console.Write(log.ToString());
		}
		return log.ToString();
	}

	static Process Run(string args, StringBuilder log)
	{
		// Runs "dotnet <args>" from the test's base directory, so the dll names given in args
		// resolve there.
		ProcessStartInfo info = new ProcessStartInfo("dotnet", args);
		info.WorkingDirectory = AppContext.BaseDirectory;
		// Redirecting standard output requires UseShellExecute false.
		info.RedirectStandardOutput = true;
		info.UseShellExecute = false;
		Process p = Process.Start(info);
		// Lines arrive on another thread, so appends lock the builder. The handler is attached
		// before BeginOutputReadLine so no early line is missed, and a null log drops every line.
		p.OutputDataReceived += (s, e) => { if (log != null) lock (log) log.AppendLine(e.Data); };
		p.BeginOutputReadLine();
		return p;
	}

	static string Text(StringBuilder log)
	{
		// Takes the same lock as the output handler, so a snapshot never overlaps an append.
		lock (log) return log.ToString();
	}
}
