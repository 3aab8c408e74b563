/*
 * Downloads the tutorial and card XML text from the game server into a key-to-text map and marks
 * the manager Started once the downloads have arrived, recording the initialization version in
 * PlayerPrefs. Refresh starts loads for the first two XmlUrl entries, and OnLoaded counts
 * completions against the length of XmlUrl.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Data manager.  Used to access static game data (like cards and tutorial) with version checking / update based on initialization service.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Data Manager")]
public class DataManager : GameManager
{
	public string LastVersion
	{
		get { return PlayerPrefs.HasKey( "lastversion" ) ? PlayerPrefs.GetString( "lastversion" ) : "0"; }
	}

	public string[] XmlUrl;
	private int _itemsLoaded = 0;
	private bool _isLoading = false;

	private Dictionary<string, string> dataMap;

	public string CardsData 	{ get { return getData( "cardsdata" ); } }
	public string TutorialData 	{ get { return getData( "tutorialdata" ); } }

	bool IsDataMissing			{ get { return string.IsNullOrEmpty(CardsData) || string.IsNullOrEmpty(TutorialData); } }

	public override void Startup()
	{
		this.dataMap = new Dictionary<string, string>();
		Refresh();
	}
	
	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	private void CheckSynchronized()
	{
		if (Managers.Initialization.Version != LastVersion || IsDataMissing)
		{
			Refresh();
		}
		else
		{
			_status = TManagerStatus.Started;
		}
	}

	protected string getData(string key)
	{
		if (this.dataMap.ContainsKey(key))
		{
			return this.dataMap[key];
		}
		return string.Empty;
	}

	public void Refresh()
	{
		// A refresh already in flight is not restarted; the flag is cleared only in OnComplete.
		if (_isLoading)
		{
			return;
		}

		_isLoading = true;
		_status = TManagerStatus.Shutdown;
		_itemsLoaded = 0;

		if ( Managers.Initialization.LastResponse != null && Managers.Initialization.LastResponse.TutorialFile != null )
		{
			// A tutorial file named in the last initialization response replaces the first URL
			// entry.
			XmlUrl[0] = "assets/" + Managers.Initialization.LastResponse.TutorialFile;
		}

		StartCoroutine(LoadData(XmlUrl[0], "tutorialdata"));
		StartCoroutine(LoadData(XmlUrl[1], "cardsdata"));
	}

	IEnumerator LoadData(string resourceURL, string key)
	{
		float startTime = Time.time;

		// The tick count in the query string makes each request URL different.
		var www = Managers.WWW.Begin(string.Format("{0}{1}?p={2}",Managers.App.ZaldatraServerUrl, resourceURL, System.DateTime.Now.Ticks));
		yield return www;
		Debug.Log ("Loading XML " + key + " took " + (Time.time - startTime) + " seconds");

		if (www.error != null)
		{
			// On error a new coroutine requests the same resource again, so the completion count
			// only grows on success.
			StartCoroutine(LoadData(resourceURL,key));
			yield break;
		}

		this.dataMap[key] = www.text;
		OnLoaded ();
	}

	private void OnLoaded()
	{
		_itemsLoaded++;
		if (_itemsLoaded >= this.XmlUrl.Length)
		{
			OnComplete();
		}
	}

	private void OnComplete()
	{
		PlayerPrefs.SetString("lastversion", Managers.Initialization.Version);
		_isLoading = false;

		_status = TManagerStatus.Started;
	}
}
