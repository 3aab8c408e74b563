/*
 * Keeps account credentials in PlayerPrefs and resolves them with the server at startup. Startup
 * hooks a no_sync field into common API forms and requests the account. OnUserAccount either
 * finishes at once or fills the labels, opens confPopup and waits for OnConfirmYes or OnConfirmNo.
 * FinishAuthentication stores any new credentials, broadcasts CREDENTIALS_UPDATED and is the only
 * place that marks the manager Started.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Authentication manager.  Used to handle getting a user account and associated account settings.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Authentication Manager")]
public class AuthenticationManager : GameManager
{
	/// <summary>
	/// The PlayerPrefs key carries Managers.App.DevMode as a suffix, so each mode reads and writes
	/// its own stored id; an absent key reads as empty.
	/// </summary>
	public string UserID
	{
		get { var key = "user_id" + Managers.App.DevMode; return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : string.Empty; }
		set { PlayerPrefs.SetString("user_id" + Managers.App.DevMode, value); }
	}

	public string Password
	{
		get{ var key = "password" + Managers.App.DevMode; return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : string.Empty; }
		set{ PlayerPrefs.SetString("password" + Managers.App.DevMode, value); }
	}

	public bool HasCredentials	{ get { return !string.IsNullOrEmpty(this.UserID); } }
	/// <summary>
	/// Set when the player declines the offered profile and cleared by ResetSync or
	/// ResetCredentials; while set, forms carry no_sync and the prompt is skipped.
	/// </summary>
	public bool NoSync			{ get { return PlayerPrefs.HasKey("no_sync"); } }

	private const string CONF_MSG = "We've found an existing Havoc profile linked to your {0} account.  Would you like to use this Havoc profile?";
	public Popup confPopup;

	public tk2dTextMesh nameLabel;
	public tk2dTextMesh trophyLabel;
	public tk2dTextMesh starsLabel;

	private GetUserAccountResponse _response;
 
   	public override void Startup()
	{
		if (HasCredentials)
		{
			Debug.Log("authentication has credentials: " + UserID);
			Messenger.Broadcast("CREDENTIALS_UPDATED");
		}

		ZaldatraServer.RegisterCommonAPIFields(APIFields);

		GetUserAccount();
	}

	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	private void APIFields(UnityEngine.WWWForm form)
	{
		if (NoSync)
		{
			form.AddField("no_sync", "no_sync");
		}
	}

	public void ResetCredentials()
	{
		UserID = string.Empty;
		Password = string.Empty;

		// Removes every PlayerPrefs key, not only the credentials, so no_sync is cleared as well.
		PlayerPrefs.DeleteAll();

		Messenger.Broadcast("CREDENTIALS_UPDATED");
	}

	public void GetUserAccount()
	{
		StartCoroutine(Service.GetUserAccount(OnUserAccount));
	}
	
	private void OnUserAccount(GetUserAccountResponse response)
	{
		Debug.Log("user account received result: " + response.Response.Result);
		_response = response;

		Managers.Analytics.logCortexEvent ("tutorial", "0", "1");

		// Prompt only when the server handed out a new user while this device already holds
		// credentials and the account is linked to a platform; otherwise any new user is adopted
		// silently.
		if (_response.NewUser.Length > 0 && HasCredentials && _response.PlatformLink.Length > 0)
		{
			if (NoSync)
			{
				OnConfirmNo();
			}
			else
			{
				nameLabel.text = _response.UserData.Name;
				trophyLabel.text = _response.UserData.TrophyRating.ToString();
				starsLabel.text = _response.UserData.Stars.ToString();
				confPopup.OpenPopup(string.Empty, string.Format(CONF_MSG, _response.PlatformLink));
			}
		}
		else
		{
			FinishAuthentication();

			if (_response.IsNewInstall)
			{	
				Managers.Analytics.SendBasicEvent("installs", new Dictionary<string, object> { {"stub_field", 0} });
			}

		}
	}

	public void OnConfirmYes()
	{
		FinishAuthentication();
	}

	public void OnConfirmNo()
	{
		// Emptying NewUser makes FinishAuthentication keep the stored credentials instead of
		// adopting the offered ones.
		_response.NewUser = string.Empty;
		PlayerPrefs.SetString("no_sync", "no_sync");

		FinishAuthentication();
	}

	public void ResetSync()
	{
		PlayerPrefs.DeleteKey("no_sync");
	}

	private void FinishAuthentication()
	{
		if (_response.NewUser.Length > 0)
		{
			UserID = _response.NewUser;
			Password = _response.NewPassword;

			Debug.Log("new user id: " + UserID);
		}

		if (_response.UseStaging)
		{
			Managers.App.StagingMode = true;
		}

		confPopup.ClosePopup();
		Messenger.Broadcast("CREDENTIALS_UPDATED");
		// Until this runs the manager is not Started, so startup waits while the profile popup is
		// open.
		_status = TManagerStatus.Started;

		Managers.Analytics.logCortexEvent ("tutorial", "0", "5");
	}

}
