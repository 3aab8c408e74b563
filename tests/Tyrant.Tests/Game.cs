using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The tests' start: the server stand-in in this process, and the game booted once as the host boots it.
/// </summary>
public static class Game
{
	private static string _serverUrl;
	private static GameObject _boot;

	public static string ServerUrl
	{
		get
		{
			if (_serverUrl == null)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				GameServer.Start(port);
				_serverUrl = "http://127.0.0.1:" + port + "/";
			}
			return _serverUrl;
		}
	}

	/// <summary>
	/// Boots the game once and runs frames until it stands ready on the Base screen with no popup open.
	/// Every later call starts a new player: the stored account is dropped and the managers start
	/// again, as ResetController does, so each test begins from the server's new-player state.
	/// With tutorial, the new player's tutorial stays on and this returns once the Base screen loaded.
	/// </summary>
	public static GameObject Ready(bool tutorial = false)
	{
		if (_boot == null)
			_boot = Host.Boot(ServerUrl);
		else
			NewPlayer();
		Until(() => Managers.IsReady);
		// The shared game runs with the tutorial off.
		if (!tutorial && Managers.Player.TutorialSetting >= 0)
			Managers.Player.TutorialSetting = -1;
		ClosePopups();
		if (Managers.ScreenMgr.CurrentScreen != TScreen.Base)
			Managers.ScreenMgr.NavigateTo(TScreen.Base, true);
		Until(OnBase);
		if (tutorial)
			return _boot;
		Frames(2);
		ClosePopups();
		Settle();
		return _boot;
	}

	// Runs frames for a fifth of a second of wall-clock time, so that requests in flight
	// (the tutorial flag, start-up events) are answered before the test begins.
	public static void Settle()
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (clock.ElapsedMilliseconds < 200)
		{
			EngineHost.Frame(1 / 30f);
			Thread.Sleep(5);
		}
	}

	/// <summary>
	/// Whether the game stands ready on the Base screen with its level loaded.
	/// </summary>
	public static bool OnBase()
	{
		return Managers.IsReady && Managers.ScreenMgr.CurrentScreen == TScreen.Base && Application.loadedLevelName == "BaseScreen";
	}

	/// <summary>
	/// Once the ResetScreen level is loaded, builds its ResetController as the scene would, so the
	/// managers start again, and runs frames until the condition holds (by default, OnBase).
	/// </summary>
	public static void Restart(Func<bool> until = null)
	{
		Until(() => Application.loadedLevelName == "ResetScreen");
		Frames(1);
		Host.Named("ResetController", null).AddComponent<ResetController>();
		Until(until ?? OnBase);
	}

	private static void NewPlayer()
	{
		Until(() => Managers.IsReady);
		// A guide that an earlier test left open ends as the player's tap on its line ends it.
		Managers.Tutorial.ConfirmMessage();
		ClosePopups();
		// As the debug screen's Reset account does.
		PlayerPrefs.DeleteAll();
		bool down = false;
		_MessengerCallbacks.Callback onShutdown = () => down = true;
		Messenger.AddListener(EngineEvents.MANAGERS_SHUTDOWN, onShutdown);
		Managers.ForceShutdown();
		Until(() => down);
		Messenger.RemoveListener(EngineEvents.MANAGERS_SHUTDOWN, onShutdown);
		Managers.ForceStartup();
	}

	// Closes what is open, each after its shadow has faded in, and lets the shadow's fade out end.
	// A shadow left by a popup closed in the frame it opened is faded out too.
	private static void ClosePopups()
	{
		if (!Managers.ScreenMgr.IsPopupOpen)
		{
			if (Managers.ScreenMgr.ShadowBG.gameObject.activeSelf)
			{
				Frames(10);
				Managers.ScreenMgr.HideShadow();
				Frames(30);
			}
			return;
		}
		while (Managers.ScreenMgr.IsPopupOpen)
		{
			Frames(10);
			Managers.ScreenMgr.CloseActivePopup();
		}
		Frames(30);
	}

	/// <summary>
	/// Runs frames of 1/30 s until the condition holds; fails after the given wall-clock seconds.
	/// </summary>
	public static void Until(Func<bool> condition, double seconds = 30)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!condition())
		{
			Assert.True(clock.Elapsed.TotalSeconds < seconds, "condition not reached in " + seconds + " s");
			EngineHost.Frame(1 / 30f);
			Thread.Sleep(1);
		}
	}

	/// <summary>
	/// Ends a test's scene: closes the open popups and destroys the objects the test built.
	/// </summary>
	public static void Done(GameObject root)
	{
		while (Managers.ScreenMgr.IsPopupOpen)
			Managers.ScreenMgr.CloseActivePopup();
		UnityEngine.Object.Destroy(root);
		Frames(2);
	}

	/// <summary>
	/// Runs the given number of frames of 1/30 s.
	/// </summary>
	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			EngineHost.Frame(1 / 30f);
			Thread.Sleep(1);
		}
	}
}
