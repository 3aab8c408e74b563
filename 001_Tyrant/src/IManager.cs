using UnityEngine;

public interface IManager
{
	/// <summary>
	/// MANAGERS_BECAME_READY fires only once every manager reports Started.
	/// </summary>
	TManagerStatus Status { get; }
	// also allows manager to respond to life cycle events
	void PreInit();
	void Startup();
	void Shutdown();
}
