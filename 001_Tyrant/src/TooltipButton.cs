using UnityEngine;

/// <summary>
/// Holds what a tap should explain and opens the screen's TooltipPopup with it.
/// </summary>
public class TooltipButton : MonoBehaviour
{
	public string iconName;
	// The tooltip's own title, not the GameObject's name.
	public new string name;
	public string desc;
	public float scale = 1f;

	public void onTapTooltip()
	{
		Managers.ScreenMgr.Tooltip.OpenTooltip(iconName, name, desc, scale);
	}
}
