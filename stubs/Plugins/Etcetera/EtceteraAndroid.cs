// Stand-in for the EtceteraAndroid plug-in: the phone's alert, review prompt, web view and
// local notifications. There is no phone, so each call is logged; notifications get increasing ids.
// The shown alert's button is kept until EtceteraAndroidManager.PressAlertButton presses it.
using System.Collections.Generic;
using UnityEngine;

public static class EtceteraAndroid
{
	private static int _lastNotificationId;
	private static readonly Dictionary<int, string> _notifications = new Dictionary<int, string>();
	internal static string shownAlertButton;

	public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, bool otherStore)
	{
		Debug.Log("EtceteraAndroid.askForReview: \"" + title + "\" \"" + message + "\" after " + launchesUntilPrompt + " launches, "
			+ hoursUntilFirstPrompt + "h first, every " + hoursBetweenPrompts + "h" + (otherStore ? " (other store)" : ""));
	}

	public static void showAlert(string title, string message, string positiveButton)
	{
		Debug.Log("EtceteraAndroid.showAlert: \"" + title + "\" \"" + message + "\" [" + positiveButton + "]");
		shownAlertButton = positiveButton;
	}

	public static void showWebView(string url)
	{
		Debug.Log("EtceteraAndroid.showWebView: " + url);
	}

	public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData)
	{
		int id = ++_lastNotificationId;
		_notifications[id] = title;
		Debug.Log("EtceteraAndroid.scheduleNotification #" + id + " in " + secondsFromNow + "s: " + title);
		return id;
	}

	public static void cancelNotification(int notificationId)
	{
		bool known = _notifications.Remove(notificationId);
		Debug.Log("EtceteraAndroid.cancelNotification #" + notificationId + (known ? "" : " (not scheduled)"));
	}
}
