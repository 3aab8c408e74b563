using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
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
		auth.ResetCredentials();
		int updates = 0;
		Callback onUpdate = () => updates++;
		Messenger.AddListener("CREDENTIALS_UPDATED", onUpdate);
		try
		{
			auth.GetUserAccount();
			Game.Until(() => auth.HasCredentials);
			Game.Frames(10);
		}
		finally
		{
			Messenger.RemoveListener("CREDENTIALS_UPDATED", onUpdate);
		}

		Assert.Equal(1, updates);
		Assert.NotEqual(before, auth.UserID);
		Assert.Equal(auth.UserID, PlayerPrefs.GetString("user_idTrue"));
		Assert.Equal(auth.Password, PlayerPrefs.GetString("passwordTrue"));
		Assert.NotEmpty(auth.Password);
		Assert.False(auth.confPopup.isOpen());
		Assert.Equal("Commander " + auth.UserID, PlayerNameSeenByServer());
	}

	[Fact]
	public void ALinkedProfileIsOfferedAndYesOrNoDecides()
	{
		Game.Ready();
		AuthenticationManager auth = Managers.Authentication;
		string mine = auth.UserID;
		// A profile on the server that the player's platform account is linked to.
		string answer = new HttpClient().PostAsync(Game.ServerUrl + "api.php?message=getUserAccount", new StringContent("")).Result.Content.ReadAsStringAsync().Result;
		JSONObject linked = new JSONObject(answer);
		string id = linked.GetField("new_user").str;
		string reply = "{\"result\":true,\"version\":\"" + Managers.Initialization.Version + "\",\"new_user\":\"" + id + "\",\"new_password\":\"" + linked.GetField("new_password").str
			+ "\",\"platform_link\":\"Kongregate\",\"user_data\":{\"name\":\"Linked Ace\",\"trophy_rating\":1234,\"stars\":7}}";

		Hand(reply);
		Assert.True(auth.confPopup.isOpen());
		Assert.Contains("linked to your Kongregate account", auth.confPopup.messageLabel.text);
		Assert.Equal(new[] { "Linked Ace", "1234", "7" }, new[] { auth.nameLabel.text, auth.trophyLabel.text, auth.starsLabel.text });

		auth.OnConfirmNo();
		Assert.False(auth.confPopup.isOpen());
		Assert.Equal(mine, auth.UserID);
		Dictionary<string, string> sent = Sent(() => Managers.Initialization.UpdateGame(), false);
		Assert.Equal("no_sync", sent["no_sync"]);
		Assert.Equal(mine, sent["user_id"]);

		// The next launch does not ask again.
		Hand(reply);
		Assert.False(auth.confPopup.isOpen());
		Assert.Equal(mine, auth.UserID);

		auth.ResetSync();
		Hand(reply);
		Assert.True(auth.confPopup.isOpen());
		auth.OnConfirmYes();
		Assert.False(auth.confPopup.isOpen());
		Assert.Equal(id, auth.UserID);
		Assert.Equal("Commander " + id, PlayerNameSeenByServer());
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
			app.StagingMode = false;
		}
	}

	static void Hand(string reply)
	{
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
			var request = listener.GetContextAsync();
			call();
			Game.Until(() => request.IsCompleted, 10);
			string body = new StreamReader(request.Result.Request.InputStream).ReadToEnd();
			request.Result.Response.StatusCode = 404;
			request.Result.Response.Close();
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach (string pair in body.Split('&'))
				form[WebUtility.UrlDecode(pair.Split('=')[0])] = WebUtility.UrlDecode(pair.Substring(pair.IndexOf('=') + 1));
			return form;
		}
		finally
		{
			if (staging) app.StagingUrl = old; else app.DevUrl = old;
			Game.Frames(5);
			listener.Stop();
		}
	}
}
