/*
 * Holds client build constants, picks the server URL from the mode flags, and supplies the common
 * fields added to server requests. Startup registers APIFields with ZaldatraServer and listens for
 * MANAGERS_BECAME_READY, so it has to run before that message is broadcast. When every manager is
 * ready, the handler asks for a store review, logs the load time as an analytics event, and
 * refreshes AppUtil and notifications from the last initialization response.
 */
using UnityEngine;
using System.Collections;
using Tyrant.Utils;

[AddComponentMenu("Tyrant/Managers/App Manager")]
public class AppManager : GameManager
{
	public const int CLIENT_VERSION = 8;
	public const bool IsAmazonBuild = false;

	public const string PREMIUM_CURRENCY_ICON = "icon_currency_hard";
	public const string SOFT_CURRENCY_ICON = "icon_currency_soft";

//-------------------------------------------------------------------------------
	#region Server Properties

	public bool DevMode = true;
	public bool StagingMode = false;
	public bool ResetButtonActive = false;
	public string AssetUrl = "http://cdn.example/havoc/asset_bundles/";
	public string DevUrl = "https://havoc-dev.example/";
	public string LiveUrl = "https://mobile.game.example/";
	public string StagingUrl = "https://mobile-staging.game.example/";
	public string ZaldatraServerUrl
	{
		get
		{
			// Staging wins over dev: with both flags true the staging URL is used, and with both
			// false the live URL.
			return StagingMode ? StagingUrl : (DevMode ? DevUrl : LiveUrl);
		}
	}

	#endregion


//-------------------------------------------------------------------------------
	#region Platform Properties

	private string android_id;

	public string AndroidID
	{ 
		get
		{
			// Resets the field on every read, so this always returns an empty string.
			android_id = string.Empty;
			return android_id;
		}
	} 
	#endregion

//-------------------------------------------------------------------------------
	#region URLs / Bundles
	public string ANDROID_BUNDLE = "com.example.havoc";

	public string ImageUrl
	{
		get
		{
			return "http://cdn.example/havoc/images/";
		}
	}
	#endregion

//-------------------------------------------------------------------------------
	#region Properties

	public int reviewLaunchCount = 3;
	public int reviewHoursBetweenPrompts = 48;
	public string reviewTitle = "Do you like this game?";
	public string reviewMessage = "Please review the game if you do!";

	//-------------------------------------------------------------------------------
	#region Kongregate Hackz

	public static bool IsKongWebBuild
	{
		get
		{
			// Depends only on whether the Kongregate JavaScript bridge reports itself available.
			return KongJSGameObject.IsKongAvailable;
		}
	}
	#endregion

//-------------------------------------------------------------------------------
	#endregion

//-------------------------------------------------------------------------------
	#region Interface
	public override void Startup()
	{
		Messenger.AddListener( "MANAGERS_BECAME_READY", OnManagersBecameReady );
		// APIFields is handed to ZaldatraServer as the callback that fills in the shared request
		// fields.
		ZaldatraServer.RegisterCommonAPIFields( APIFields );
		_status = TManagerStatus.Started;

		// iOS/Droid can be update here or when player connects to facebook
		Zaldatra.Utils.AppUtil.init();
	}

    public override void Shutdown()
	{
		Messenger.RemoveListener("MANAGERS_BECAME_READY", OnManagersBecameReady );
		_status = TManagerStatus.Shutdown;
	}
	#endregion

//-------------------------------------------------------------------------------
	#region ZaldatraServer Implementation

	private void APIFields(WWWForm form)
	{
		// Version and platform are added to every form; the Kongregate fields below are added only
		// when the API is ready.
		form.AddField("client_version", CLIENT_VERSION);
		form.AddField("platform", getPlatformKey());

		KongregateAPI api = KongregateAPI.GetAPI();
		if( api != null && api.IsReady() && !api.Services.IsGuest() )
		{
			// Identity fields are skipped for guests, while kong_vars is still sent for any ready
			// API.
			form.AddField("kong_id", "" + api.Services.GetUserId() );
			form.AddField("kong_token", api.Services.GetGameAuthToken() );
			form.AddField("kong_name", api.Services.GetUsername() );
		}

		if( api != null && api.IsReady() )
		{
			form.AddField("kong_vars", api.Analytics.GetAutoPropertiesJSON() );
		}
	}
	#endregion

//-------------------------------------------------------------------------------
	#region Managers Became Ready

	/**
	 * All the managers have been created and initialized.
	 */
	protected void OnManagersBecameReady()
	{
		// Relies on Managers.Initialization.LastResponse already being set when this message
		// arrives.
		PromptRateGame( Managers.Initialization.LastResponse.iTunesAppID );

		// do timing event
		Hashtable args = new Hashtable();
		args.Add( "init", "1" );
		// Elapsed load time in milliseconds: a start at 2.0 s and now 5.25 s gives 3250.
		args.Add( "time_to_load",  (int)( 1000 * ( Time.time - Managers.Initialization.StartTime ) ) );
		args.Add( "startup", "1" );
		Managers.Analytics.logCortexEvent( "app_event", args );

		Zaldatra.Utils.AppUtil.init();
		Managers.Initialization.LastResponse.updateNotifications();
	}

	protected void PromptRateGame( string iTunesAppID )
	{
		Debug.Log( "Rating game popup attempt.  itunesID=" + iTunesAppID );

		// The same hours value fills both interval arguments; the prompt settings come from the
		// public fields above.
		EtceteraAndroid.askForReview( reviewLaunchCount,
		                             reviewHoursBetweenPrompts,
		                             reviewHoursBetweenPrompts,
		                             reviewTitle,
		                             reviewMessage,
		                             false );
		
	}
	#endregion
//-------------------------------------------------------------------------------

	public static string getPlatformKey()
	{
		// The platform key is always "Droid".
		string platform = "Droid";

		return platform;
	}
}
