using UnityEngine;

/// <summary>
/// Each value repeats its constant name; keep the two identical.
/// </summary>
public static class AuthenticationEvent
{
	// broadcasts when new credentials
	public const string CREDENTIALS_UPDATED 	= "CREDENTIALS_UPDATED";
	
}
