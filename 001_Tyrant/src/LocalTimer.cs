using UnityEngine;

/// <summary>
/// Calls the method named NotifyMethod on its own GameObject (by name, so it may be private) every
/// Interval seconds from StartTimer until StopTimer. Starting a running timer restarts its count.
/// </summary>
public class LocalTimer : MonoBehaviour
{
	public float Interval = 1f;
	public string NotifyMethod;

	protected bool _running;
	protected float _elapsed;

	public void StartTimer()
	{
		_running = true;
		_elapsed = 0f;
	}

	public void StopTimer()
	{
		_running = false;
	}

	protected void Update()
	{
		if (!_running)
			return;
		_elapsed += Time.deltaTime;
		// A late frame gives one call, not a burst of them.
		if (_elapsed >= Interval)
		{
			_elapsed = 0f;
			SendMessage(NotifyMethod);
		}
	}
}
