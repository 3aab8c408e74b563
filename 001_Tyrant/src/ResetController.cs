/*
 * Restarts the managers. Start forces a shutdown, the MANAGERS_SHUTDOWN broadcast triggers a
 * forced startup, and MANAGERS_BECAME_READY moves to the base screen. The listeners are added in
 * Awake, which runs before Start, so the shutdown event is not missed, and they are removed in
 * OnDestroy.
 */
using UnityEngine;
using Tyrant;

[AddComponentMenu("Tyrant/Reset/Reset Controller")]
public class ResetController : MonoBehaviour
{
	#region Monobehavior

	void Awake()
	{
		Debug.Log ("reset controller awake");
		Messenger.AddListener("MANAGERS_BECAME_READY", OnManagersBecameReady);
		Messenger.AddListener("MANAGERS_SHUTDOWN", OnManagersShutdown);
	}

	void Start()
	{
		Managers.ForceShutdown();
	}

	void OnDestroy()
	{
		Messenger.RemoveListener("MANAGERS_BECAME_READY", OnManagersBecameReady);
		Messenger.RemoveListener("MANAGERS_SHUTDOWN", OnManagersShutdown);
	}

	#endregion

	#region Event handlers

	private void OnManagersShutdown()
	{
		Managers.ForceStartup();
	}

	private void OnManagersBecameReady()
	{
		Managers.ScreenMgr.NavigateTo(TScreen.Base);
	}

	#endregion

}
