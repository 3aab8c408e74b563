// Stand-in for the EtceteraAndroid plug-in's EtceteraAndroidManager: the event of the native
// alert's buttons. No native alert is shown (EtceteraAndroid only logs it); the stand-in-only
// PressAlertButton presses the shown alert's button as the player would.
using System;
using UnityEngine;

public class EtceteraAndroidManager : MonoBehaviour
{
	public static event Action<string> alertButtonClickedEvent;

	// Stand-in only: raises alertButtonClickedEvent with the shown alert's button, which closes the alert.
	public static void PressAlertButton()
	{
		string button = EtceteraAndroid.shownAlertButton;
		EtceteraAndroid.shownAlertButton = null;
		if (button != null && alertButtonClickedEvent != null)
			alertButtonClickedEvent(button);
	}
}
