using UnityEngine;

public abstract class GameManager : MonoBehaviour, IManager
{
	protected TManagerStatus _status;

	private static Service _service;
	private static string _serviceUrl;

	public TManagerStatus Status { get { return _status; } }

	/// <summary>
	/// Made on first use from the App manager's server URL, and again only when that URL changes
	/// (staging switched on). Null while there is no App manager.
	/// </summary>
	protected static Service Service
	{
		get
		{
			if (Managers.App == null)
				return _service;

			string url = Managers.App.ZaldatraServerUrl;
			if (_service == null || _serviceUrl != url)
			{
				if (_service == null)
					Messenger.AddListener(AuthenticationEvent.CREDENTIALS_UPDATED, OnCredentialsUpdated);
				_service = new Service(url);
				_serviceUrl = url;
				OnCredentialsUpdated();
			}
			return _service;
		}
	}

	private static void OnCredentialsUpdated()
	{
		if (Managers.Authentication != null)
			_service.SetCredentials(Managers.Authentication.UserID, Managers.Authentication.Password);
	}

	public virtual void PreInit()
	{
		// Each start sends the credentials the Authentication manager holds now (none after a wipe).
		if (_service != null)
			OnCredentialsUpdated();
	}

	public abstract void Startup();

	public abstract void Shutdown();
}
