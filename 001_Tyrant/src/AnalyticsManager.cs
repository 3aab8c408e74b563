/*
 * Exposes fixed service keys and ids as read-only properties, keeps a JSON object of common fields
 * cached in PlayerPrefs, and forwards analytics to the game server and to the Kongregate API.
 * Server events run as coroutines on Service and are skipped when Service is null. Purchase start
 * and finish calls, custom events and stats go to the Kongregate API. Each of these checks that
 * KongregateAPI.GetAPI returns an instance first; the purchase and event calls log a warning when
 * it does not, while the stat calls also need the API to be ready and otherwise do nothing.
 * Startup reads CommonFields so that the cached JSON is loaded early.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Tyrant.Utils;

[AddComponentMenu("Tyrant/Managers/Analytics Manager")]
public class AnalyticsManager : GameManager {

	#region UserVoice Constants

	private const string devKey = "YOUR_USERVOICE_DEV_KEY";
	private const string liveKey = "YOUR_USERVOICE_LIVE_KEY";

	#endregion

	#region AdX Constants

	private const string _clientID = "YOUR_ADX_CLIENT_ID";

	#endregion

	#region Keen IO Constants

	const string keen_write_key_dev = "YOUR_KEEN_WRITE_KEY_DEV";
	const string keen_write_key_live = "YOUR_KEEN_WRITE_KEY_LIVE";

	const string keen_product_id_dev = "YOUR_KEEN_PROJECT_ID_DEV";
	const string keen_product_id_live = "YOUR_KEEN_PROJECT_ID_LIVE";

	#endregion

	#region Swrve Constants

	const int swrve_id_android_dev = 0;
	const string swrve_key_android_dev = "YOUR_SWRVE_KEY_ANDROID_DEV";

	const int swrve_id_ios_dev = 0;
	const string swrve_key_ios_dev = "YOUR_SWRVE_KEY_IOS_DEV";

	const int swrve_id_android_live = 0;
	const string swrve_key_android_live = "YOUR_SWRVE_KEY_ANDROID_LIVE";

	const int swrve_id_ios_live = 0;
	const string swrve_key_ios_live = "YOUR_SWRVE_KEY_IOS_LIVE";
	
	#endregion

	#region Common properties

	/// <summary>
	/// In-memory copy of the common fields; filled lazily from PlayerPrefs or through the setter.
	/// </summary>
	JSONObject _commonFields;
	
	public JSONObject CommonFields
	{
		get
		{
			// Loads only when nothing is cached and the key exists, so the getter can still return
			// null.
			if( _commonFields == null && PlayerPrefs.HasKey("common_fields") )
			{
				_commonFields = new JSONObject( PlayerPrefs.GetString("common_fields") );
			}
			return _commonFields;
		}
		set
		{
			_commonFields = value;
			// Each assignment is written back to PlayerPrefs as JSON text, so the value survives
			// restarts.
			PlayerPrefs.SetString("common_fields", _commonFields.ToString());
		}
	}
	#endregion

	#region AdX properties
	/// <summary>
	/// Each property in these regions returns its constant unchanged.
	/// </summary>
	public string DevKey
	{
		get
		{
			return devKey;
		}
	}
	
	public string LiveKey
	{
		get
		{
			return liveKey;
		}
	}
	
	public string ClientID
	{
		get
		{
			return _clientID;
		}
	}
	#endregion

	#region Keen properties
	public string KeenKeyDev
	{
		get
		{
			return keen_write_key_dev;
		}
	}
	
	public string KeenKeyLive
	{
		get
		{
			return keen_write_key_live;
		}
	}

	public string KeenIdDev
	{
		get
		{
			return keen_product_id_dev;
		}
	}
	
	public string KeenIdLive
	{
		get
		{
			return keen_product_id_live;
		}
	}
	#endregion

	#region Swrve properties
	public int SwrveIdAndroidDev
	{
		get {
			return swrve_id_android_dev;
		}
	}

	public string SwrveKeyAndroidDev
	{
		get {
			return swrve_key_android_dev;
		}
	}

	public int SwrveIdIOsDev {
		get {
			return swrve_id_ios_dev;
		}
	}

	public string SwrveKeyIOsDev {
		get {
			return swrve_key_ios_dev;
		}
	}

	public int SwrveIdAndroidLive {
		get {
			return swrve_id_android_live;
		}
	}

	public string SwrveKeyAndroidLive {
		get {
			return swrve_key_android_live;
		}
	}
	public int SwrveIdIOsLive {
		get {
			return swrve_id_ios_live;
		}
	}
	
	public string SwrveKeyIOsLive {
		get {
			return swrve_key_ios_live;
		}
	}
	#endregion

//-------------------------------------------------------------------------------
	#region Interface
	public override void Startup()
	{
		_status = TManagerStatus.Started;

		// The empty body is intentional in effect: reading CommonFields triggers the lazy load
		// from PlayerPrefs.
		if( CommonFields == null ) {}
	}

    public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}
	
	public void OnEndSession()
	{

	}
	#endregion
//-------------------------------------------------------------------------------

	private void getAPIFields(WWWForm form)
	{
		// Identity and token fields are added only for a ready, non-guest user; kong_vars is added
		// for any ready user, guests included.
		KongregateAPI api = KongregateAPI.GetAPI();
		if( api != null && api.IsReady() && !api.Services.IsGuest() )
		{
			// The empty-string concatenation converts the user id to text for AddField.
			form.AddField("kong_id", "" + api.Services.GetUserId() );
			form.AddField("kong_token", api.Services.GetGameAuthToken() );
			form.AddField("kong_name", api.Services.GetUsername() );
		}

		if( api != null && api.IsReady() )
		{
			form.AddField("kong_vars", api.Analytics.GetAutoPropertiesJSON() );
		}
	}

	/// <summary>
	/// Logs single cortex event per category/subCategory/itemId
	/// </summary>
	/// <param name="eventName">Event name.</param>
	/// <param name="subCategory">Sub category.</param>
	/// <param name="item_id">Item Identifier.</param>
	public void logCortexEvent(string eventName,string subCategory,string item_id)
	{
		// Runs the server call as a coroutine on this component, so it stops if this object is
		// disabled or destroyed.
		if (Service != null)
			StartCoroutine (Service.LogEvent (eventName, subCategory, item_id));
	}

	/// <summary>
	/// Logs various Cortex events
	/// </summary>
	/// <param name="eventName">Event name.</param>
	/// <param name="args">Arguments.</param>
	public void logCortexEvent(string eventName,Hashtable args)
	{
		if (Service != null)
			StartCoroutine (Service.LogEvent (eventName, args));
	}

	// Sales
	public void StartSale( string productID, int quantity )
	{
		// Kongregate
		if( KongregateAPI.GetAPI() != null )
		{
			// A quantity of 1 and an empty parameter dictionary are passed to StartPurchase;
			// quantity appears only in the log.
			Dictionary<string,object> sale_params = new Dictionary<string,object>();
			Debug.LogWarning("Start sale: " + quantity + " of " + productID);
			KongregateAPI.GetAPI().Analytics.StartPurchase( productID, 1, sale_params );
		}
		else
		{
			Debug.LogWarning("Kongregate API is not initialized. Could not start sale.");
		}
	}

	public void FinishSaleSuccess( string transactionID, string type, int hc, int sc, int sc2 )
	{
		// Kongregate
		if( KongregateAPI.GetAPI() != null )
		{
			Dictionary<string,object> sale_params = new Dictionary<string,object>();
			// Records the reported currency changes from the purchase alongside its type.
			sale_params.Add("type", type);
			sale_params.Add("hard_currency_change", hc);
			sale_params.Add("soft_currency_change", sc);
			sale_params.Add("soft_currency_2_change", sc2);
			Debug.LogWarning("Finish sale: " + transactionID);
			// Success and failure share FinishPurchase and differ only by the status string and
			// whether currency changes are attached.
			KongregateAPI.GetAPI().Analytics.FinishPurchase( "SUCCESS", transactionID, sale_params );
		}
		else
		{
			Debug.LogWarning("Kongregate API is not initialized. Could not finish sale.");
		}
	}

	public void FinishSaleFailed( string transactionID )
	{
		// Kongregate
		if( KongregateAPI.GetAPI() != null )
		{
			Dictionary<string,object> sale_params = new Dictionary<string,object>();
			Debug.LogWarning("Finish sale: " + transactionID);
			KongregateAPI.GetAPI().Analytics.FinishPurchase( "FAIL", transactionID, sale_params );
		}
		else
		{
			Debug.LogWarning("Kongregate API is not initialized. Could not finish sale.");
		}
	}

	/// <summary>
	/// Wraps a single key/value pair in a dictionary; with the defaults the event carries one entry
	/// whose key and value are both empty strings.
	/// </summary>
	protected void KAPI_SendEvent( string event_name, string key="", string val="" )
	{
		string event_str = event_name;
		Dictionary<string,object> event_full_str = new Dictionary<string,object>();
		event_full_str.Add( key, val );
		KAPI_SendEvent( event_str, event_full_str );
	}


	protected void KAPI_SendEvent( string event_name, Dictionary<string,object> event_params )
	{
		// Kongregate
		if( KongregateAPI.GetAPI() != null )
		{
			KongregateAPI.GetAPI().Analytics.AddEvent( event_name, event_params );
			Debug.Log("Sent event " + event_name + " with " + event_params.Count + " params");
		}
		else
		{
			Debug.LogWarning("Kongregate API is not initialized. Could not send event \""+event_name+"\"");
		}
	}

	public void SendSimpleAdXEvent( string event_name, string numerical_value = "", string currency_code = "" )
	{
		// Kong handles in web version
	}

	public void SendFilteredAdXEvent( string event_name )
	{
		// Kong handles in web version
	}

	public void SendPaymentEvent( string purchase_amount, string currency_code = "USD" )
	{
		// The amount becomes the key and the currency the value, so "4.99" sends one entry mapping
		// "4.99" to "USD".
		KAPI_SendEvent( "Sale", purchase_amount, currency_code );
	}

	public void SendBasicEvent( string event_name, Dictionary<string,object> args )
	{
		KAPI_SendEvent( event_name, args );
	}

	public void SendKongAPIStat( string statName, int statValue )
	{
		KongregateAPI Kong = KongregateAPI.GetAPI();
		if( Kong != null && Kong.IsReady() )
		{
			// The int is widened to long for Submit; nothing is sent unless the API exists and is
			// ready.
			Kong.Stats.Submit( statName, ((long) statValue) );
		}
	}

	public void SendKongAPIStats( List<KeyValuePair<string, int>> stats )
	{
		KongregateAPI Kong = KongregateAPI.GetAPI();
		if( Kong != null && Kong.IsReady() )
		{
			// Stats are submitted one by one in list order; an empty list sends nothing.
			foreach( var stat in stats )
			{
				Kong.Stats.Submit( stat.Key, ((long) stat.Value) );
			}
		}
	}
}
