using UnityEngine;

/// <summary>
/// Icon, name and description of something tapped (TooltipButton).
/// </summary>
public class TooltipPopup : Popup
{
	public tk2dSprite icon;

	public void OpenTooltip(string iconName, string title, string desc, float scale)
	{
		Managers.Sprite.SwapSprite(icon, TSprite.UI, iconName);
		icon.scale = new Vector3(scale, scale, scale);
		OpenPopup(title, desc);
	}
}
