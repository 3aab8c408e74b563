/*
 * Xunit tests that check how the game gets, links and routes its account, driven through the Game
 * helpers and the shared Managers singletons. The first test resets the credentials and checks the
 * new account, the second switches the Kongregate sign-in across restarts and answers the link
 * prompt, and the third hands the account handler a reply asking for staging. Hand calls the
 * private OnUserAccount with a made-up server reply. Sent points the dev or staging URL at a local
 * HttpListener and returns the form of the first request the game sends there. Every listener and
 * URL a test changes is put back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using _MessengerCallbacks;
using UnityEngine;
using Xunit;

public class AccountTests
{
	[Fact]
	public void ANewDeviceGetsAnAccountThatTheNextRequestsCarry()
	{
		Game.Ready();
		AuthenticationManager auth = Managers.Authentication;
		string before = auth.UserID;
		// The credentials are cleared after the old id is saved, so GetUserAccount has to make a
		// new account and the id must change.
		auth.ResetCredentials();
		int updates = 0;
		Callback onUpdate = () => updates++;
		Messenger.AddListener("CREDENTIALS_UPDATED", onUpdate);
		try
		{
			auth.GetUserAccount();
			Game.Until(() => auth.HasCredentials);
			// The extra frames let a second CREDENTIALS_UPDATED arrive, so the count of 1 also
			// shows it did not fire twice.
			Game.Frames(10);
		}
		finally
		{
			// The listener is removed even when the wait throws, so it does not keep counting in
			// later tests.
			Messenger.RemoveListener("CREDENTIALS_UPDATED", onUpdate);
		}

		Assert.Equal(1, updates);
		Assert.NotEqual(before, auth.UserID);
		Assert.Equal(auth.UserID, PlayerPrefs.GetString("user_idTrue"));
		Assert.Equal(auth.Password, PlayerPrefs.GetString("passwordTrue"));
		Assert.NotEmpty(auth.Password);
		Assert.False(auth.confPopup.isOpen());
		// This asks the server, through a request signed with the new credentials, and checks the
		// name it returns.
		Assert.Equal("Commander " + auth.UserID, PlayerNameSeenByServer());
	}

	[Fact]
	public void AKongregateUserOnASecondDeviceIsOfferedTheLinkedProfileAndYesOrNoDecides()
	{
		Game.Ready();
		AuthenticationManager auth = Managers.Authentication;
		string linked = auth.UserID;
		try
		{
			// The first device signs in; the restart's requests link its account to the Kongregate user.
			KongregateAPI.SignIn(77, "ace", "t1");
			Game.Restart();
			// A second device: its own account, from the debug screen's reset; its next start asks.
			Host.Blank<DebugController>("DebugController", null).ResetAccountTapped();
			Game.Restart();
			string mine = auth.UserID;
			Host.Blank<DebugController>("DebugController", null).ForceReloadTapped();
			Game.Restart(auth.confPopup.isOpen);
			Assert.Contains("linked to your Kongregate account", auth.confPopup.messageLabel.text);
			Assert.Equal(new[] { "Commander " + linked, "1000", "0" }, new[] { auth.nameLabel.text, auth.trophyLabel.text, auth.starsLabel.text });
			auth.OnConfirmNo();
			Game.Until(Game.OnBase);
			Assert.Equal("Commander " + mine, Managers.Player.PlayerName);
			// After No, the next dev request carries a no_sync field whose value is also
			// "no_sync".
			Assert.Equal("no_sync", Sent(() => Managers.Initialization.UpdateGame(), false)["no_sync"]);

			// Signing out (which forgets the No) and in again asks again; Yes takes the linked account.
			KongregateAPI.SignIn(0, "Guest", "");
			Game.Restart();
			KongregateAPI.SignIn(77, "ace", "t2");
			Game.Restart(auth.confPopup.isOpen);
			auth.OnConfirmYes();
			Game.Until(Game.OnBase);
			Assert.Equal(linked, auth.UserID);
			Assert.Equal("Commander " + linked, Managers.Player.PlayerName);
		}
		finally
		{
			// The test signs out as Guest even when it fails, so later tests do not start signed
			// in to Kongregate.
			KongregateAPI.SignIn(0, "Guest", "");
			Game.Frames(2);
		}
	}

	[Fact]
	public void UseStagingSendsTheNextRequestsToStaging()
	{
		Game.Ready();
		AppManager app = Managers.App;
		string user = Managers.Authentication.UserID;
		try
		{
			Dictionary<string, string> sent = Sent(() =>
			{
				Hand("{\"result\":true,\"version\":\"" + Managers.Initialization.Version + "\",\"use_staging\":1}");
				Assert.Equal(app.StagingUrl, app.ZaldatraServerUrl);
				app.StagingMode = false;
			}, true);
			Assert.Equal("logEvent", sent["message"]);
			Assert.Equal(user, sent["user_id"]);
		}
		finally
		{
			// StagingMode is reset even when an assertion throws, so later requests do not go to
			// staging.
			app.StagingMode = false;
		}
	}

	static void Hand(string reply)
	{
		// GetMethod returns null if OnUserAccount is renamed or its binding changes, and Invoke
		// then throws a NullReferenceException.
		typeof(AuthenticationManager).GetMethod("OnUserAccount", BindingFlags.NonPublic | BindingFlags.Instance)
			.Invoke(Managers.Authentication, new object[] { new GetUserAccountResponse(new JSONObject(reply)) });
	}

	// The name the server gives the account that the game's next request signs in as.
	static string PlayerNameSeenByServer()
	{
		bool updated = false;
		Callback onUpdated = () => updated = true;
		Messenger.AddListener("INITIAL_DATA_UPDATED", onUpdated);
		try
		{
			// The listener is added before ForceRefresh, so an update raised during the call is
			// still caught.
			Managers.Initialization.ForceRefresh();
			Game.Until(() => updated);
		}
		finally
		{
			Messenger.RemoveListener("INITIAL_DATA_UPDATED", onUpdated);
		}
		return Managers.Player.PlayerName;
	}

	// The form of the first request that the game sends while its dev (or staging) URL points here.
	static Dictionary<string, string> Sent(Action call, bool staging)
	{
		// Port 0 lets the OS choose a free port. The probe is stopped at once so that HttpListener
		// can bind the same port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(url);
		listener.Start();
		AppManager app = Managers.App;
		string old = staging ? app.StagingUrl : app.DevUrl;
		if (staging) app.StagingUrl = url; else app.DevUrl = url;
		try
		{
			// Accepting starts before call runs, so the first request the game sends is the one
			// captured.
			var request = listener.GetContextAsync();
			call();
			Game.Until(() => request.IsCompleted, 10);
			string body = new StreamReader(request.Result.Request.InputStream).ReadToEnd();
			// The reply is a 404 that is closed at once, so the game's request ends instead of
			// waiting.
			request.Result.Response.StatusCode = 404;
			request.Result.Response.Close();
			Dictionary<string, string> form = new Dictionary<string, string>();
			// Each pair splits at its first '='. For example, "a=b%3Dc" gives key "a" and value
			// "b=c". A repeated key keeps its last value.
			foreach (string pair in body.Split('&'))
				form[WebUtility.UrlDecode(pair.Split('=')[0])] = WebUtility.UrlDecode(pair.Substring(pair.IndexOf('=') + 1));
			return form;
		}
		finally
		{
			// The URL is put back even when the call or the wait throws.
			if (staging) app.StagingUrl = old; else app.DevUrl = old;
			Game.Frames(5);
			listener.Stop();
		}
	}
}
