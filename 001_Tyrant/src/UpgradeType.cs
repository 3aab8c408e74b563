/// <summary>
/// Upgrade ids named by what they unlock. PlayerTree is the upgrade whose level gates store items.
/// </summary>
public static class UpgradeType
{
	public const int PlayerTree = UpgradeManager.STORE_UPGRADE;
}
