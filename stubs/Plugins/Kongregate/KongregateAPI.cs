// Stand-in for the Kongregate mobile SDK's KongregateAPI: a guest session until the stand-in-only
// SignIn. One frame after Initialize it sends KONG_API_EVENT_READY by name to the listener object;
// the analytics events, purchases and stats it is given are logged.
using System;
using System.Collections.Generic;
using UnityEngine;

public class KongregateAPI
{
	public static class Settings
	{
		public static bool AdXEnabledAndroid;
		public static string AdxId;
		public static string AdxQAUntil;
		public static string AppleId;
		public static string AutoAnalyticsMode;
		public static string KeenProjectId;
		public static string KeenWriteKey;
		public static int SwrveAppId;
		public static string SwrveApiKey;
	}

	private static KongregateAPI _api;

	private string _listenerObject;
	private string _listenerMethod;
	private bool _ready;
	private KongregateEventSender _sender;

	public ServicesAPI Services { get; private set; }
	public AnalyticsAPI Analytics { get; private set; }
	public MobileAPI Mobile { get; private set; }
	public StatsAPI Stats { get; private set; }

	private KongregateAPI()
	{
		Services = new ServicesAPI();
		Analytics = new AnalyticsAPI();
		Mobile = new MobileAPI(this);
		Stats = new StatsAPI();
	}

	public static KongregateAPI Initialize(long gameId, string apiKey)
	{
		if (_api == null)
			_api = new KongregateAPI();
		Debug.Log("KongregateAPI.Initialize: game " + gameId + ", guest session");
		_api.Send("KONG_API_EVENT_READY");
		return _api;
	}

	public static KongregateAPI GetAPI()
	{
		return _api;
	}

	// Stand-in only: signs the user in as the Kongregate window does (user id 0 signs out to a guest)
	// and sends the events the SDK sends for it, on the next frame.
	public static void SignIn(long userId, string username, string token)
	{
		_api.Services = new ServicesAPI { UserId = userId, Username = username, Token = token };
		_api.Send("KONG_API_EVENT_USER_CHANGED");
		_api.Send("KONG_API_EVENT_GAME_AUTH_TOKEN_CHANGED");
	}

	public bool IsReady()
	{
		return _ready;
	}

	public void SetEventListener(string gameObjectName, string methodName)
	{
		_listenerObject = gameObjectName;
		_listenerMethod = methodName;
	}

	// The SDK's acknowledgement of a delivered event; the stand-in keeps no queue to clear.
	public void MessageReceived(string eventName)
	{
	}

	public void OnPause()
	{
		Debug.Log("KongregateAPI paused");
	}

	public void OnResume()
	{
		Debug.Log("KongregateAPI resumed");
	}

	// Delivers the event on the next frame, as the SDK does from its native side.
	private void Send(string eventName)
	{
		if (_sender == null)
		{
			GameObject go = new GameObject();
			go.name = "KongregateAPI events";
			UnityEngine.Object.DontDestroyOnLoad(go);
			_sender = go.AddComponent<KongregateEventSender>();
		}
		_sender.Post(eventName, Deliver);
	}

	private void Deliver(string eventName)
	{
		if (eventName == "KONG_API_EVENT_READY")
			_ready = true;
		GameObject listener = null;
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
		{
			if (t.gameObject.name == _listenerObject)
				listener = t.gameObject;
		}
		if (listener == null)
			Debug.LogWarning("KongregateAPI: no listener object \"" + _listenerObject + "\" for " + eventName);
		else
			listener.SendMessage(_listenerMethod, eventName);
	}

	private static string ToJSON(Dictionary<string, object> values)
	{
		JSONObject json = new JSONObject();
		if (values != null)
		{
			foreach (KeyValuePair<string, object> pair in values)
			{
				object v = pair.Value;
				if (v is bool) json.AddField(pair.Key, (bool)v);
				else if (v is int || v is long || v is float || v is double) json.AddField(pair.Key, Convert.ToDouble(v));
				else json.AddField(pair.Key, v == null ? null : v.ToString());
			}
		}
		return json.ToString();
	}

	public class ServicesAPI
	{
		internal long UserId;
		internal string Username = "Guest";
		// A guest holds no game auth token.
		internal string Token = string.Empty;

		public bool IsGuest() { return UserId == 0; }
		public long GetUserId() { return UserId; }
		public string GetUsername() { return Username; }
		public string GetGameAuthToken() { return Token; }
	}

	public class AnalyticsAPI
	{
		private Func<Dictionary<string, object>> _commonProps;

		public void SetCommonPropsCallback(Func<Dictionary<string, object>> callback)
		{
			_commonProps = callback;
		}

		public string GetAutoPropertiesJSON()
		{
			Dictionary<string, object> props = new Dictionary<string, object>();
			props["guest"] = true;
			props["user_id"] = 0L;
			props["username"] = "Guest";
			return ToJSON(props);
		}

		public void AddEvent(string name, Dictionary<string, object> fields)
		{
			Log("event " + name, fields);
		}

		public void StartPurchase(string productId, int quantity, Dictionary<string, object> fields)
		{
			Log("start purchase " + productId + " x" + quantity, fields);
		}

		public void FinishPurchase(string resultCode, string transactionId, Dictionary<string, object> fields)
		{
			Log("finish purchase " + resultCode + " " + transactionId, fields);
		}

		// Every event carries the game's common properties, as the SDK adds them.
		private void Log(string what, Dictionary<string, object> fields)
		{
			Dictionary<string, object> all = _commonProps != null ? _commonProps() : new Dictionary<string, object>();
			if (fields != null)
			{
				foreach (KeyValuePair<string, object> pair in fields)
					all[pair.Key] = pair.Value;
			}
			Debug.Log("Kongregate analytics " + what + " " + ToJSON(all));
		}
	}

	public class MobileAPI
	{
		private readonly KongregateAPI _api;

		public MobileAPI(KongregateAPI api)
		{
			_api = api;
		}

		// There is no Kongregate button to draw.
		public void ButtonSetNativeRendering(bool enabled)
		{
		}

		// There is no Kongregate window to show: it opens and closes at once.
		public void OpenKongregateWindow()
		{
			_api.Send("KONG_API_EVENT_OPENING_KONGREGATE");
			_api.Send("KONG_API_EVENT_CLOSED_KONGREGATE");
		}
	}

	public class StatsAPI
	{
		public void Submit(string statName, long value)
		{
			Debug.Log("Kongregate stat " + statName + " = " + value);
		}
	}
}
