using UnityEngine;
using System;
using System.Collections.Generic;
using _MessengerCallbacks;

public enum MessengerMode {
	DONT_REQUIRE_LISTENER,
	REQUIRE_LISTENER,
}

/// <summary>
/// Takes one string argument, unlike the typed Callback delegates.
/// </summary>
public delegate void ServerMessageCallback(string arg);
/// <summary>
/// A collection of library methods and datatypes used for routing events
/// focus and flow of information to the appropriate components.
/// </summary>
public static class Messenger
{
	// One table for every signature. A broadcast calls only the listeners of its own signature,
	// and does nothing when there are none.
	private static Dictionary<string, List<Delegate>> _eventTable = new Dictionary<string, List<Delegate>>();

	internal static void Add(string eventType, Delegate handler)
	{
		List<Delegate> list;
		if (!_eventTable.TryGetValue(eventType, out list))
		{
			list = new List<Delegate>();
			_eventTable[eventType] = list;
		}
		list.Add(handler);
	}

	internal static void Remove(string eventType, Delegate handler)
	{
		List<Delegate> list;
		if (_eventTable.TryGetValue(eventType, out list))
			list.Remove(handler);
	}

	// A copy, so listeners may add or remove listeners while being called.
	internal static Delegate[] Listeners(string eventType)
	{
		List<Delegate> list;
		return _eventTable.TryGetValue(eventType, out list) ? list.ToArray() : new Delegate[0];
	}

	public static void AddListener(string eventType, Callback handler)
	{
		Add(eventType, handler);
	}

	public static void RemoveListener(string eventType, Callback handler)
	{
		Remove(eventType, handler);
	}

	public static void Broadcast(string eventType)
	{
		foreach (Delegate listener in Listeners(eventType))
		{
			Callback callback = listener as Callback;
			if (callback != null)
				callback();
		}
	}
}
