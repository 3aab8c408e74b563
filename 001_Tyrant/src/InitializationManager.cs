/*
 * Drives the game's startup and periodic data reloads from the service, and logs app lifecycle
 * analytics. Startup requests the initial data, and OnStartupComplete marks the manager Started
 * and opens a session. Refresh (hourly by default), ForceRefresh and UpdateGame reload data
 * through ProcessData. ProcessData stores the response, restarts the game via CheckVersion when
 * the server version string changes, and prompts for an app update when the server asks for a
 * newer client. The pause, resume and quit hooks report session length and background time
 * measured from _startTime.
 */
using UnityEngine;
using Tyrant;
using System.Collections;
using System.Collections.Generic;
using Tyrant.Utils;

[AddComponentMenu("Tyrant/Managers/Initialization Manager")]
public class InitializationManager : GameManager 
{
	#region fields
	
	protected string _version;
	
	protected float _lastLocalUpdateTime;
	/// <summary>
	/// Marks the start of the current foreground span. It is reset on pause and on resume, so
	/// session_length and time_in_background each cover one span. Refresh also resets it so that
	/// time_to_load measures the reload, whereas ForceRefresh leaves it alone.
	/// </summary>
	protected float _startTime;
	public int UpdateSeconds = 3600;
    
    /// <summary>
    /// Defaults to DateTime.MinValue, so the first HandleNewSession call always passes the interval
    /// check.
    /// </summary>
    private System.DateTime _sessionTimestamp;
    private int _sessionInterval = 5; // minimum interval in seconds before logging a new session event
	
	
	#endregion
	
	#region properties
    
    public InitResponse LastResponse { get; set; }
	public GetVersionResponse LastVersionResponse { get; set; }
    
	public string Version { get { return _version; } }
	
	public float StartTime { get { return _startTime; } }
    
	public int SecondsSinceLastUpdate
	{
		// Convert.ToInt32 rounds the float to the nearest integer. With UpdateSeconds at 3600, an
		// elapsed 3600.4 gives 3600 and NeedsUpdate stays false, while 3600.6 gives 3601 and it
		// turns true.
		get { return System.Convert.ToInt32(Time.realtimeSinceStartup - _lastLocalUpdateTime); }
	}
	
	public bool NeedsUpdate {get { return SecondsSinceLastUpdate > UpdateSeconds; }}
    
	
	#endregion
	
    public override void Startup()
    {
		_lastLocalUpdateTime = Time.realtimeSinceStartup;
		// The status is not set here; it becomes Started only in OnStartupComplete, after a usable
		// reply.
		StartCoroutine(Service.InitGame(OnStartupComplete));
    }
    
    public override void Shutdown()
    {
		_status = TManagerStatus.Shutdown;
    }

	public void Refresh()
	{
		if(NeedsUpdate)
		{
			Debug.Log("Refresh init data");
			_lastLocalUpdateTime = Time.realtimeSinceStartup;
			_startTime = Time.realtimeSinceStartup;
			StartCoroutine(Service.UpdateGame(OnInitialDataLoaded));
		}
	}
	
	public void ForceRefresh()
	{
		Debug.Log("Force Refresh init data");
		_lastLocalUpdateTime = Time.realtimeSinceStartup;
		StartCoroutine(Service.UpdateGame(OnInitialDataLoaded));
	}
	
	public void UpdateGame()
	{
		StartCoroutine(Service.UpdateGame(OnDataUpdated));
	}
	
	private void OnStartupComplete(InitResponse res)
	{
		// Bails out only when the call failed and carried a message. A failure with an empty
		// message is still processed as if it had succeeded.
		if(!res.Response.Result && !string.IsNullOrEmpty(res.Response.ResultMessage))
		{
			Managers.ScreenMgr.Say(res.Response.ResultMessage);
			return;
		}
		
		ProcessData(res);
		_status = TManagerStatus.Started;
		HandleNewSession();
        Managers.Analytics.logCortexEvent("tutorial", "0", "10");
	}
	
	private void OnApplicationPause(bool pause)
	{
		Hashtable eventProperties = new Hashtable();
		eventProperties.Add("focus", string.Empty + (pause ? 0 : 1));
		
		if(pause)
		{
			// session_length is the whole number of seconds since the last resume or start. The
			// timer then restarts, so the matching resume measures time spent in the background.
			eventProperties.Add("session_length", (int) (Time.realtimeSinceStartup - _startTime) );
			_startTime = Time.realtimeSinceStartup;
		}
		else
		{
            float unpauseTime = Time.realtimeSinceStartup;
			eventProperties.Add("time_in_background", (int) (unpauseTime - _startTime) );
			_startTime = unpauseTime;
            // Resuming counts as a new session and sends the AdX Launch event, subject to the
            // five-second gate in HandleNewSession.
            HandleNewSession(true);
		}
		
		Managers.Analytics.logCortexEvent("app_event", eventProperties);
		logNotifications();
	}
	
	private void OnApplicationQuit()
	{
		Hashtable eventProperties = new Hashtable();
		eventProperties.Add("closed", "1");
		eventProperties.Add("session_length", (int) (Time.realtimeSinceStartup - _startTime) );
		
		Managers.Analytics.logCortexEvent("app_event", eventProperties);
		logNotifications();
	}
	
	private void OnInitialDataLoaded(InitResponse res)
	{
		ProcessData(res);
		
		Messenger.Broadcast("INITIAL_DATA_UPDATED");
		
		Hashtable eventProperties = new Hashtable();
		eventProperties.Add("init", "1");
		// Unlike the pause events, this value is a float and is not truncated to whole seconds.
		eventProperties.Add("time_to_load", Time.realtimeSinceStartup - _startTime);
		Managers.Analytics.logCortexEvent("app_event", eventProperties);
	}
	
	private void OnDataUpdated(InitResponse res)
	{
		ProcessData(res);
	}

	private void logNotifications()
	{
		// Only notifications with a positive scheduled time are reported; type "2" is energy and
		// "3" is stamina.
		if(Managers.Player.EnergyNotificationTime > 0)
		{
			Hashtable eventProperties = new Hashtable();
			eventProperties.Add("type", "2");
			eventProperties.Add("fire_time", Managers.Player.EnergyNotificationTime);
			Managers.Analytics.logCortexEvent("notification", eventProperties);
		}
		
		if(Managers.Player.StaminaNotificationTime > 0)
		{
			Hashtable eventProperties = new Hashtable();
			eventProperties.Add("type", "3");
			eventProperties.Add("fire_time", Managers.Player.StaminaNotificationTime);
			Managers.Analytics.logCortexEvent("notification", eventProperties);
		}
	}
	
    private void HandleNewSession(bool notifyAdx = false)
    {
        // suppress all new session logic if the interval requirement is not met (since the OnApplicationPause may be an overkill implementation)
        if(System.DateTime.Now.Subtract(_sessionTimestamp).TotalSeconds < _sessionInterval) return;
        _sessionTimestamp = System.DateTime.Now; // update the last time of session initialization
        Debug.Log("New Session event");
        if(notifyAdx) Managers.Analytics.SendSimpleAdXEvent("Launch", string.Empty, string.Empty);
        // The session count lives in PlayerPrefs across launches and only grows. So session2 and
        // session10 each fire once, when the count reaches exactly 2 and exactly 10.
        int iSessionCount = PlayerPrefs.GetInt("session_count", 0);
        iSessionCount++;
        PlayerPrefs.SetInt("session_count", iSessionCount);
		
		if(iSessionCount == 2)
		{
			Managers.Analytics.SendFilteredAdXEvent("session2");
		}
		else if(iSessionCount == 10)
		{
			Managers.Analytics.SendFilteredAdXEvent("session10");
		}
    }
	
	private void ProcessData(InitResponse res)
	{
		LastResponse = res;
		
		CheckVersion(res.Response.Version);

		int serverVersion = res.LatestClientVersion;
        // A fixed client version. A positive LatestClientVersion above it, such as 9, triggers the
        // update alert, while 0 or 8 does not.
        int clientVersion = 8;
		
		if( serverVersion > 0 && serverVersion > clientVersion)
		{
			Debug.Log("Client needs an update. " + res.iTunesAppID + " reqVersion=" + serverVersion);
			// Removing the handler before adding it keeps a single onClickUpdate subscription when
			// ProcessData runs repeatedly.
			EtceteraAndroidManager.alertButtonClickedEvent -= onClickUpdate;
			EtceteraAndroidManager.alertButtonClickedEvent += onClickUpdate;

			EtceteraAndroid.showAlert("New Version", "A new update is available!  Please update now.", "Update");
		}

	}
	
	private void registerForNotifications(InitResponse res)
	{
		string uaKey = res.uaAppID;
		string uaSecret = res.uaAppSecret;
		Debug.Log("<***> Logging into Urban Airship using key=" + uaKey);
	}

	private void onUrbanAirshipSuccess()
	{

		Debug.Log("<***> Urban Airship Success");
	}

	private void onUrbanAirshipFail(string pError)
	{
	
		Debug.Log("<***> Urban Airship Fail: " + pError);
	}

	
	private void onNotificationReceived(IDictionary notification)
	{
		Debug.Log("<***> Notification Received: " + notification);
	}

	
	private void onRegisterNotificationFail(string pError)
	{
		Debug.Log("<***> Remote Register Fail: " + pError);
	}

	private void onRegisterNotificationSuccess(string deviceToken)
	{
		Debug.Log("<***> Remote Register S: " + deviceToken);
		StartCoroutine(Service.setDeviceToken(deviceToken));
	}

	public void clearLatestReports()
	{
		if(LastResponse != null) LastResponse.reports = null;
	}
	
	public void clearSpecialEvent()
	{
	}
	
	public void GetVersion()
	{
		StartCoroutine(Service.GetVersionNumber(OnVersionRetrieved));
	}
	
	public void CheckVersion(string version)
	{
		Debug.Log("version retrieved: " + version);
		
		// On these screens the whole check is skipped, including storing the version, so a change
		// is still caught by a later check made on another screen.
		if(Managers.ScreenMgr.CurrentScreen == TScreen.Battle || 
			Managers.ScreenMgr.CurrentScreen == TScreen.Mission ||
			Managers.ScreenMgr.CurrentScreen == TScreen.Store) return;
		
		// The first version seen is only recorded. After that, a different string reloads through
		// ResetScreen: for example, a stored "1.2" followed by "1.3".
		if(!string.IsNullOrEmpty(_version) && _version != version)
		{
			// trigger a restart of the game
			Application.LoadLevel("ResetScreen");
		}
		
		_version = version;
	}
	
	private void OnVersionRetrieved(GetVersionResponse response)
	{
		CheckVersion(response.Response.Version);
		LastVersionResponse = response;
		Messenger.Broadcast("VERSION_UPDATED");
	}

	private void onClickUpdate(string text)
	{
		EtceteraAndroid.showWebView("https://play.google.com/store/apps/details?id=" + Managers.App.ANDROID_BUNDLE);

		Application.LoadLevel("ResetScreen");
	}

	private void onRefreshPage()
	{
	}
    
    
}
