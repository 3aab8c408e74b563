/*
 * Sets up the Kongregate API in Awake, choosing dev or live analytics settings from
 * Managers.App.DevMode, and relays app pause and resume to it. The API reports events by name to
 * HandleKongregateEvent. That method tells managers the player is logged in once they are a guest
 * or hold a game auth token. It resyncs authentication when a logged-in player turns into a guest,
 * and reloads ResetScreen when the auth token changes after Managers is ready.
 * onCommonPropertiesCallback is registered as the API analytics' common-properties source.
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant;

public class KongGameObject : MonoBehaviour
{
    private string mAuthToken;
    private long mUserId;
    private bool mGuest;
	
	private bool _hasLogged;
	private bool _hasClicked;
	
	public Managers managers;
	
	private System.Action<bool> _callback;
	
	/// <summary>
	/// Becomes true once a user change reports a non-guest after OnKongButton has opened the
	/// window. The key persists in PlayerPrefs across launches.
	/// </summary>
	public bool IsEverLogged
	{
		get { return PlayerPrefs.HasKey("kong_done"); }
	}
	
	private void Awake()
	{
		KongregateAPI.Settings.AdXEnabledAndroid = true;
		KongregateAPI.Settings.AdxId = Managers.Analytics.ClientID;
		if (Managers.App.DevMode)
		{
			KongregateAPI.Settings.AdxQAUntil = "12-31-2014";
		}
		KongregateAPI.Settings.AppleId = Managers.App.DevMode ? Managers.Analytics.DevKey : Managers.Analytics.LiveKey;
		KongregateAPI.Settings.AutoAnalyticsMode = "CLOUD";
		KongregateAPI.Settings.KeenProjectId = Managers.App.DevMode ? Managers.Analytics.KeenIdDev : Managers.Analytics.KeenIdLive;
		KongregateAPI.Settings.KeenWriteKey = Managers.App.DevMode ? Managers.Analytics.KeenKeyDev : Managers.Analytics.KeenKeyLive;
		KongregateAPI.Settings.SwrveAppId = Managers.App.DevMode ? Managers.Analytics.SwrveIdAndroidDev : Managers.Analytics.SwrveIdAndroidLive;
		KongregateAPI.Settings.SwrveApiKey = Managers.App.DevMode ? Managers.Analytics.SwrveKeyAndroidDev : Managers.Analytics.SwrveKeyAndroidLive;
		
		KongregateAPI konge = Managers.App.DevMode ? KongregateAPI.Initialize(0L, "YOUR_KONGREGATE_DEV_API_KEY") : KongregateAPI.Initialize(0L, "YOUR_KONGREGATE_LIVE_API_KEY");
		
		// The listener is registered by name strings rather than by a delegate.
		konge.SetEventListener("Kongregate", "HandleKongregateEvent");
		konge.Analytics.SetCommonPropsCallback(onCommonPropertiesCallback);
		Managers.Analytics.SendSimpleAdXEvent("Launch", string.Empty, string.Empty);

		konge.Mobile.ButtonSetNativeRendering(false);
	}
	
	private void OnApplicationPause(bool pausing)
	{
		Debug.Log("OnApplicationPause: " + pausing);
		KongregateAPI konge = KongregateAPI.GetAPI();
		if (konge != null)
		{
			if (pausing)
				konge.OnPause();
			else
				konge.OnResume();
		}
	}
	
	public Dictionary<string,object> onCommonPropertiesCallback()
	{
		Dictionary<string, object> commonProps = new Dictionary<string, object>();
		commonProps.Add("player_id", Managers.Authentication.UserID);
		if (Managers.Analytics.CommonFields != null)
		{
			foreach (string key in Managers.Analytics.CommonFields.keys)
			{
				string value = Tyrant.Utils.JSONUtils.ToJSONString(Managers.Analytics.CommonFields, key, string.Empty);
				commonProps.Add(key, value);
			}
		}
		// Assigned through the indexer after the loop, so it overrides any client_version key from
		// CommonFields instead of throwing as Add would.
		commonProps["client_version"] = 8;
		return commonProps;
	}
	
    public bool IsGuest()
    {
		KongregateAPI konge = KongregateAPI.GetAPI();
        if (konge != null && konge.IsReady())
			return konge.Services.IsGuest();
			
		// Reports guest when the API is missing or not yet ready.
		return true;
    }

    public void OnKongButton()
    {
		KongregateAPI konge = KongregateAPI.GetAPI();
        if (konge != null && konge.IsReady())
		{
			konge.Mobile.OpenKongregateWindow();
			// Set only when the window actually opened, which is what lets a later non-guest user
			// change set kong_done.
			_hasClicked = true;
		}
    }
	
	public void SetCallback(System.Action<bool> callback)
	{
		_callback = callback;
	}

    private void HandleKongregateEvent(string eventName)
    { 
		// The registered callback receives true for every event, before any event-specific
		// handling.
		if(_callback != null) _callback(true);
		
		KongregateAPI konge = KongregateAPI.GetAPI();
		
		switch(eventName)
		{
			case "KONG_API_EVENT_READY":
				Debug.Log("Kongregate API is ready");	
				// Applies only before Managers is ready: a guest, or a player with an auth token,
				// counts as logged in.
				if(!Managers.IsReady)
				{
					if(konge.Services.IsGuest() || konge.Services.GetGameAuthToken() != null)
					{
						_hasLogged = true;
						managers.OnKongLogged();
					}
				}
				break;
			case "KONG_API_EVENT_USER_CHANGED":
				mUserId = konge.Services.GetUserId();
				mGuest = konge.Services.IsGuest();
				Debug.Log("EVENT USER CHANGED: user "+mUserId+" "+(mGuest ? "is" : "is not")+" a guest");
				
				if (_hasClicked && !mGuest) {
					PlayerPrefs.SetString ("kong_done", "done");
				}
				
				// A player who had already logged in and then became a guest has their
				// authentication resynced.
				if (_hasLogged && mGuest) {
					Managers.Authentication.ResetSync ();
				}
	
				break;
			case "KONG_API_EVENT_GAME_AUTH_TOKEN_CHANGED":
				mUserId = konge.Services.GetUserId();
				mAuthToken = konge.Services.GetGameAuthToken();
				mGuest = konge.Services.IsGuest();
				Debug.Log("EVENT GAME AUTH: user "+mUserId+" "+(mGuest ? "is" : "is not")+" a guest");			
				Debug.Log("game auth has changed to:"+mAuthToken);
				// An auth token change after startup restarts the game through ResetScreen. Before
				// startup, it instead completes the first login, guarded by _hasLogged.
				if (Managers.IsReady) {
					Application.LoadLevel("ResetScreen");
				}
				
				if (!_hasLogged && !Managers.IsReady) {
					_hasLogged = true;
					managers.OnKongLogged();
				}
				break;
			case "KONG_API_EVENT_OPENING_KONGREGATE":
				Debug.Log("Kongregate Window is opening");
				break;
			case "KONG_API_EVENT_CLOSED_KONGREGATE":
				Debug.Log("Kongregate Window is closed");
				break;
			case "KONG_API_EVENT_SERVICE_UNAVAILABLE":
				Debug.Log("Kongregate Service Unavailable");
				break;
			default:
				break;
		}
		// Every event name, handled or not, is passed back to the API after local handling.
		konge.MessageReceived(eventName);
    }
}
