using UnityEngine;

/// <summary>
/// A grid cell that takes taps: its grid calls OnTapped when the cell is tapped while buttonEnabled
/// (LockUI switches that off). _isSide marks cells at the edge of a swipe view.
/// </summary>
public class SwipeElement : GridElement
{
	public bool buttonEnabled = true;

	protected internal bool _isSide;

	public virtual void OnTapped()
	{
	}
}
