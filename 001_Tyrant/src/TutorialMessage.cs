using UnityEngine;

/// <summary>
/// The tutorial's message popup (TutorialManager.MessagePopup). The manager shows its messages
/// through ScreenManager.DialogPopup, so this is that same dialog under the tutorial's name.
/// </summary>
public class TutorialMessage : DialogPopup
{
}
