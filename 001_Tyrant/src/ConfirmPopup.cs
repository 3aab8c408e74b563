using UnityEngine;
using System;

/// <summary>
/// Yes/No question. The callback runs only on Yes, after the popup has closed, so a callback that
/// opens or closes popups finds the ScreenManager's stacks settled.
/// </summary>
public class ConfirmPopup : Popup
{
	protected Action _callback;

	public void setConfirmCallback(Action callback)
	{
		_callback = callback;
	}

	public void openConfirm(string title, string message)
	{
		OpenPopup(title, message);
	}

	public void onYesTapped()
	{
		Action callback = _callback;
		_callback = null;
		Managers.Audio.PlaySound(ButtonTappedSound);
		ClosePopup();
		if (callback != null)
			callback();
	}

	public void onNoTapped()
	{
		_callback = null;
		Managers.Audio.PlaySound(ButtonTappedSound);
		ClosePopup();
	}
}
