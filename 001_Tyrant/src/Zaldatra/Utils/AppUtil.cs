/*
 * Schedules and cancels local notifications, remembering each one's id in PlayerPrefs under
 * "notification." plus the caller's key.
 */
using UnityEngine;

namespace Zaldatra.Utils {
public static class AppUtil 
{
	public static void init()
	{
		// Clear any existing notifications and badges
		clearNotifications();
	}


	public static void clearNotifications() 
	{
	}
	
	public static void cancelNotification(string key) 
	{
		key = "notification." + key;
		
		// Cancel the old one if it exists
		if (PlayerPrefs.HasKey(key)) 
		{
			int notificationID = PlayerPrefs.GetInt(key);
			PlayerPrefs.DeleteKey(key);
			EtceteraAndroid.cancelNotification(notificationID);
		}
	}
	
	public static void scheduleNotification(string key, long triggerTime, string message)
	{
		// A negative trigger time is ignored. Any notification under the same key is cancelled
		// first, and the new id is stored only when it is positive.
		if (triggerTime < 0) 
		{
			return;
		}
		
		cancelNotification(key);		
		key = "notification." + key;

		int nid = EtceteraAndroid.scheduleNotification( triggerTime, message, null, null, null);
		
		if (nid > 0) 
		{
			PlayerPrefs.SetInt(key, nid);
		}
		
		updateBadgeNumbers();
	}

	private static void updateBadgeNumbers()
	{
	}
}

}
