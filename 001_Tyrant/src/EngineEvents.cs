using UnityEngine;

public static class EngineEvents 
{
	public const string MANAGERS_BECAME_READY   		= "MANAGERS_BECAME_READY"; // fires on the first frame where all managers are _Started_
	public const string MANAGERS_SHUTDOWN  		 		= "MANAGERS_SHUTDOWN";     // fires on the first frame where all managers are _Shutdown_

	/// <summary>
	/// A value equal to a GameEvent string would be the same event to anything keyed on the string.
	/// </summary>
	public const string INIT_PROGRESS           = "INIT_PROGRESS";
	public const string CONNECTION_WWW_ERROR  	= "CONNECTION_WWW_ERROR";
	public const string CONNECTION_BAD_RESPONSE = "CONNECTION_BAD_RESPONSE";
}
