using UnityEngine;

public enum MessengerMode {
	DONT_REQUIRE_LISTENER,
	REQUIRE_LISTENER,
}

/// <summary>
/// Takes one string argument, unlike the typed Callback delegates.
/// </summary>
public delegate void ServerMessageCallback(string arg);
