using UnityEngine;

/// <summary>
/// Cinematic manager.  Should be used to handle game state related to any cinematics (like the opening video).
/// </summary>
public class CinematicManager : GameManager
{
	protected bool inCinematic;
	
	/// <summary>
	/// There is no data to load, so it reports Started at once.
	/// </summary>
	public override void Startup()
	{
		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	public void setCinematicMode(bool enabled)
	{
		if (inCinematic == enabled)
		{
			return;
		}

	}
}
