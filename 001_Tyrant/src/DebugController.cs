/*
 * Debug screen actions. Start creates a server client with the current credentials and shows the
 * user ID and version. The currency buttons send setCurrency with the current balance plus 1000
 * through the DoAPI coroutine, which then plays a sound and forces a data refresh. Other buttons
 * clear saved preferences and go to the reset screen, start hunts against fixed user IDs, or set
 * effect quality flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DebugController : MonoBehaviour {
	
	public AudioClip SuccessSound;
	public AudioClip FailSound;
	
	public tk2dTextMesh UserIDSlot;
	public tk2dTextMesh PasswordSlot;
	public tk2dTextMesh VersionSlot;
	
	private ZaldatraServer _server;
	
	void Start () {
		_server = new ZaldatraServer(Managers.App.ZaldatraServerUrl);
		_server.SetCredentials(Managers.Authentication.UserID, Managers.Authentication.Password);
		UserIDSlot.text = Managers.Authentication.UserID;
		VersionSlot.text = Managers.Initialization.Version;
	}
	
	public void ForceReloadTapped() {
		// Removes only the lastversion preference, unlike ResetAccountTapped, which deletes every
		// key.
		PlayerPrefs.DeleteKey ("lastversion");
		Managers.Audio.PlaySound(SuccessSound);
		Managers.ScreenMgr.NavigateTo(TScreen.ResetScreen);
	}
	
	public void ResetAccountTapped() {
		PlayerPrefs.DeleteAll ();

		Managers.Audio.PlaySound(SuccessSound);
		Managers.ScreenMgr.NavigateTo(TScreen.ResetScreen);
	}
	
	public void AddWarBondsTapped() {
		Hashtable parameters = new Hashtable();
		// Sends a new total, not an increment: for example, 250 local war bonds becomes
		// tokens=1250.
		parameters.Add("tokens", Managers.Player.WarBonds + 1000);
		StartCoroutine(DoAPI("setCurrency", parameters));
	}
	
	public void AddGoldTapped() {
		Hashtable parameters = new Hashtable();
		parameters.Add("money", Managers.Player.Gold + 1000);
		StartCoroutine(DoAPI("setCurrency", parameters));
	}

	public void onTapReturn ()
	{
		Managers.ScreenMgr.NavigateTo (TScreen.Base);
	}

	public void AddSalvagePointsTapped() {
		Hashtable parameters = new Hashtable();
		parameters.Add("salvage", Managers.Player.SalvagePoints + 1000);
		StartCoroutine(DoAPI("setCurrency", parameters));
	}
	
	public void ResetDailyBonusTapped() {
		StartCoroutine(DoAPI("resetDailyBonus", null));
	}
	
	private IEnumerator DoAPI(string message, Hashtable args) {
		WWW www = _server.CallAPI(message, args, true);
		// The sound and refresh run once the request finishes, without reading its result.
		yield return www;
		Managers.Audio.PlaySound(SuccessSound);
		Managers.Initialization.ForceRefresh();
	}
	
	/// <summary>
	/// Broadcasts a connection error or an empty-response message and returns false; returns true
	/// only when there is no error and the body has text.
	/// </summary>
	private bool IsResponseValid(WWW www) {
		// Check for errors
		if(www.error != null) {
			Messenger<string>.Broadcast("CONNECTION_WWW_ERROR", www.error);	
			return false;
		}
		
		if (string.IsNullOrEmpty(www.text)) {
			Messenger<string>.Broadcast("CONNECTION_BAD_RESPONSE", www.text);	
			return false;
		}
		
		return true;
	}

	private void fight(string user_id) {
		Managers.Combat.StartHunting(user_id);
	}
	public void onTapFight1() {
		fight ("1000001");
	}
	public void onTapFight2() {
		fight ("1000002");
	}
	public void onTapFight3() {
		fight ("1000003");
	}

	public void onTapClouds1() {
		Managers.Effects.setQualityFlag("clouds", 1);
	}
	public void onTapClouds2() {
		Managers.Effects.setQualityFlag("clouds", 2);
	}
	public void onTapHeli1() {
		Managers.Effects.setQualityFlag("heli", 1);
	}
	public void onTapResetQuality() {
		Managers.Effects.setQualityFlag("clouds", 0);
		Managers.Effects.setQualityFlag("heli", 0);
	}
}
