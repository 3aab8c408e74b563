/*
 * Registers one-argument listeners through the non-generic Messenger under an event name, and
 * Broadcast calls only those listed for that name that are a Callback<T>.
 */
using UnityEngine;
using System;
using _MessengerCallbacks;

public static class Messenger<T>
{
	public static void AddListener(string eventType, Callback<T> handler)
	{
		Messenger.Add(eventType, handler);
	}

	public static void RemoveListener(string eventType, Callback<T> handler)
	{
		Messenger.Remove(eventType, handler);
	}

	public static void Broadcast(string eventType, T arg1)
	{
		foreach (Delegate listener in Messenger.Listeners(eventType))
		{
			// A listener of another delegate type under the same name fails this cast and is
			// skipped.
			Callback<T> callback = listener as Callback<T>;
			if (callback != null)
				callback(arg1);
		}
	}
}
