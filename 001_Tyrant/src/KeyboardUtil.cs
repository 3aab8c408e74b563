/*
 * Wraps a TouchScreenKeyboard for an owner that calls Update every frame. While the keyboard is
 * active, the update callback receives its text with a cursor that blinks each second. Once the
 * keyboard is done, the cancel or complete callback runs and the keyboard is dropped.
 */
using UnityEngine;
using Tyrant;

public class KeyboardUtil
{
	private float _lastCursor;
	private string _cursorText;
	private TouchScreenKeyboard _keyboard;
	private CallbackKeyboard updateCallback;
	private CallbackKeyboard completeCallback;
	private System.Action cancelCallback;
	private const string CURSOR_INDICATOR = "|";
	private float CursorRate = 1f;
	
	public void openKeyboard(string text, CallbackKeyboard updateCallback, CallbackKeyboard completeCallback, System.Action cancelCallback)
	{
		// Closing any open keyboard first fires the previous cancel callback, before the new
		// callbacks replace it.
		cancelKeyboard();
		this.updateCallback = updateCallback;
		this.completeCallback = completeCallback;
		this.cancelCallback = cancelCallback;
		_keyboard = TouchScreenKeyboard.Open(text);
	}
	
	public void cancelKeyboard()
	{
		if(_keyboard != null)
		{
			if(cancelCallback != null) cancelCallback();
			_keyboard = null;
		}
	}
	
	public void completeKeyboard()
	{
		if(_keyboard != null)
		{
			// completeCallback is invoked without a null check, so openKeyboard must be given one.
			completeCallback(_keyboard.text);
			_keyboard = null;
		}
	}
	
	public void Update()
	{
		if(_keyboard == null) return;
		
		if( (_lastCursor + CursorRate) < Time.time)
		{
			_lastCursor = Time.time;
			_cursorText = (_cursorText == string.Empty) ? CURSOR_INDICATOR : string.Empty;
		}

		if(_keyboard != null)
		{

			if(_keyboard.active)
			{
				if(updateCallback != null) updateCallback(_keyboard.text + _cursorText);
			}
			else if(_keyboard.done)
			{
				if(_keyboard.wasCanceled)
					cancelKeyboard();
				else
					completeKeyboard();
			}
		}
	}
}
