// Part of the Kongregate SDK stand-in: hands the SDK's events to the game one frame after they
// are posted, as the native side of the SDK does.
using System;
using System.Collections;
using UnityEngine;

public class KongregateEventSender : MonoBehaviour
{
	public void Post(string eventName, Action<string> deliver)
	{
		StartCoroutine(DeliverNextFrame(eventName, deliver));
	}

	private IEnumerator DeliverNextFrame(string eventName, Action<string> deliver)
	{
		yield return null;
		deliver(eventName);
	}
}
