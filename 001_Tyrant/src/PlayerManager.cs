using UnityEngine;
using System.Collections;

/// <summary>
/// The player's numbers from user_data and user_tasks, and the sound, music and tutorial
/// settings. The settings live in PlayerPrefs, so they hold before the first reply, and are also
/// sent to the server as user flags; the server's user_data then carries them back.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Player Manager")]
public class PlayerManager : GameManager
{
	public const string SOUND_FLAG = "sound_setting";
	public const string MUSIC_FLAG = "music_setting";
	public const string TUTORIAL_FLAG = "tutorial_setting";

	protected ServiceUserData _user = new ServiceUserData();
	// Flags sent and not yet answered; until then a reply may still carry the old values.
	protected int _flagsPending;
	// A flag request is on its way; the next one waits for its reply.
	protected bool _flagSending;

	public ServiceUserTaskData taskData { get; set; }

	public int Level { get { return _user.Level; } }
	public int XP { get { return _user.XP; } }
	public int BaseXP { get { return _user.BaseXP; } }
	public int NextXP { get { return _user.NextXP; } }
	public int WarBonds { get { return _user.WarBonds; } }
	public int Gold { get { return _user.Gold; } }
	public int SalvagePoints { get { return _user.SalvagePoints; } }
	public int TrophyRating { get { return _user.TrophyRating; } }
	public string PlayerName { get { return _user.Name; } }
	public long EnergyNotificationTime { get { return _user.EnergyNotificationTime; } }
	public long StaminaNotificationTime { get { return _user.StaminaNotificationTime; } }

	public bool SoundSetting
	{
		get { return PlayerPrefs.GetInt(SOUND_FLAG, 1) != 0; }
		set { ChangeSetting(SOUND_FLAG, value ? 1 : 0); }
	}

	public bool MusicSetting
	{
		get { return PlayerPrefs.GetInt(MUSIC_FLAG, 1) != 0; }
		set { ChangeSetting(MUSIC_FLAG, value ? 1 : 0); }
	}

	/// <summary>
	/// The next tutorial's index; -1 all done, -2 skipped, below 0 no tutorials.
	/// </summary>
	public int TutorialSetting
	{
		get { return PlayerPrefs.GetInt(TUTORIAL_FLAG, 0); }
		set { ChangeSetting(TUTORIAL_FLAG, value); }
	}

	public override void Startup()
	{
		if (taskData == null) taskData = new ServiceUserTaskData();
		_flagsPending = 0;

		OnInitialDataUpdated();
		Messenger.AddListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);

		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		Messenger.RemoveListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
		_status = TManagerStatus.Shutdown;
	}

	/// <summary>
	/// The start-up reply skips updateData, so its task data is taken from here.
	/// </summary>
	private void OnInitialDataUpdated()
	{
		InitResponse init = Managers.Initialization.LastResponse;
		if (init == null) return;
		if (init.userData != null) UpdateUserData(init.userData);
		if (init.userTaskData != null) taskData = init.userTaskData;
	}

	public void UpdateUserData(ServiceUserData data)
	{
		_user = data;

		// The server's copy of the settings wins over the device's.
		bool changed = _flagsPending == 0 && (StoreSetting(SOUND_FLAG, data.SoundSetting ? 1 : 0)
			| StoreSetting(MUSIC_FLAG, data.MusicSetting ? 1 : 0)
			| StoreSetting(TUTORIAL_FLAG, data.TutorialSetting));

		if (changed) Messenger.Broadcast("PLAYER_SETTING_UPDATED");
	}

	public void rushStamina()
	{
		StartCoroutine(Service.rushStamina(OnResponse));
	}

	protected void ChangeSetting(string flag, int value)
	{
		if (!StoreSetting(flag, value)) return;

		if (Service != null)
		{
			_flagsPending++;
			StartCoroutine(SendFlag(flag, value));
		}
		Messenger.Broadcast("PLAYER_SETTING_UPDATED");
	}

	// Flags go one at a time in the order they were set, so the server keeps the last value set
	// (the tutorial's 2 and -1 come in one frame).
	protected IEnumerator SendFlag(string flag, int value)
	{
		while (_flagSending)
			yield return 0;
		_flagSending = true;
		yield return StartCoroutine(Service.SetUserFlag(flag, value, OnFlagSet));
		_flagSending = false;
	}

	protected bool StoreSetting(string flag, int value)
	{
		if (PlayerPrefs.HasKey(flag) && PlayerPrefs.GetInt(flag) == value) return false;
		PlayerPrefs.SetInt(flag, value);
		return true;
	}

	protected void OnFlagSet(SetUserFlagResponse response)
	{
		_flagsPending--;
		OnResponse(response);
	}

	protected void OnResponse(APIResponse response)
	{
		if (!response.Response.Result && !string.IsNullOrEmpty(response.Response.ResultMessage))
		{
			Managers.ScreenMgr.Say(response.Response.ResultMessage);
		}
	}
}
