using UnityEngine;

public partial class ScreenManager
{
	/// <summary>
	/// Rounds the anchored UI roots and the open popup to whole pixels, so the sprites under them
	/// do not blur on fractional positions.
	/// </summary>
	void SnapToWholePixels()
	{
		foreach (tk2dCameraAnchor anchor in FindObjectsOfType(typeof(tk2dCameraAnchor)))
		{
			anchor.transform.position = ScreenUtil.ToWholeVector(anchor.transform.position);
		}
		if (_activePopup != null)
		{
			_activePopup.transform.position = ScreenUtil.ToWholeVector(_activePopup.transform.position);
		}
	}
}
