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
	/// Boots the game once and runs frames until it stands ready on the Base screen with no popup open;
	/// a test that left another screen is taken back to Base.
	/// </summary>
	public static GameObject Ready()
	{
		if (_boot == null)
			_boot = Host.Boot(ServerUrl);
		Until(() => Managers.IsReady);
		// The shared game runs with the tutorial off; a tutorial test turns it on and restores it.
		if (Managers.Player.TutorialSetting >= 0)
			Managers.Player.TutorialSetting = -1;
		ClosePopups();
		if (Managers.ScreenMgr.CurrentScreen != TScreen.Base)
			Managers.ScreenMgr.NavigateTo(TScreen.Base, true);
		Until(() => Managers.ScreenMgr.CurrentScreen == TScreen.Base && Application.loadedLevelName == "BaseScreen");
		Frames(2);
		ClosePopups();
		return _boot;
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
