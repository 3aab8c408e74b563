using UnityEngine;

/// <summary>
/// The server's clock: the last server time plus the local seconds since it arrived, in the same
/// epoch seconds as every start and end time the server sends.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Game Time Manager")]
public class GameTimeManager : GameManager
{
	protected long _serverTime;
	protected float _receivedAt;

	public long seconds
	{
		get
		{
			// Before the first reply the device clock stands in for the server's.
			if (_serverTime <= 0)
			{
				return (long)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;
			}
			return _serverTime + (long)(Time.realtimeSinceStartup - _receivedAt);
		}
	}

	public override void Startup()
	{
		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	public void updateTime(int serverTime)
	{
		_serverTime = serverTime;
		_receivedAt = Time.realtimeSinceStartup;
	}
}
