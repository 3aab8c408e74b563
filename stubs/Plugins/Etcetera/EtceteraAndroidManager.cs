// Stand-in for the EtceteraAndroid plug-in's EtceteraAndroidManager: the event of the native
// alert's buttons. No native alert is shown (EtceteraAndroid only logs it), so nothing clicks a button.
using System;
using UnityEngine;

public class EtceteraAndroidManager : MonoBehaviour
{
	public static event Action<string> alertButtonClickedEvent;
}
