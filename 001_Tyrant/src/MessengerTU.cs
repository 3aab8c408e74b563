/*
 * Two-argument counterpart of Messenger<T>. Listeners go through the non-generic Messenger by
 * event name, and Broadcast passes both arguments to each listed Callback<T, U>.
 */
using UnityEngine;
using System;
using _MessengerCallbacks;

public static class Messenger<T, U>
{
	public static void AddListener(string eventType, Callback<T, U> handler)
	{
		Messenger.Add(eventType, handler);
	}

	public static void RemoveListener(string eventType, Callback<T, U> handler)
	{
		Messenger.Remove(eventType, handler);
	}

	public static void Broadcast(string eventType, T arg1, U arg2)
	{
		foreach (Delegate listener in Messenger.Listeners(eventType))
		{
			// A listener registered with other argument types under this name fails the cast and
			// is left out.
			Callback<T, U> callback = listener as Callback<T, U>;
			if (callback != null)
				callback(arg1, arg2);
		}
	}
}
