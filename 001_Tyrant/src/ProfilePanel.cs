/*
 * Each time the panel is enabled, it shows the player's name, level and XP progress within the
 * current level.
 */
using UnityEngine;
using Tyrant;

public class ProfilePanel : CodexPanel {
	
	public tk2dTextMesh nameLabel;
	public tk2dTextMesh levelLabel;
	public ProgressBar xpBar;

	public void OnEnable() {
		int curxp;
		int nextxp;
		// Progress is measured from BaseXP: XP 1500, BaseXP 1000 and NextXP 2000 give 500 / 1000.
		curxp = Managers.Player.XP - Managers.Player.BaseXP;
		nextxp = Managers.Player.NextXP - Managers.Player.BaseXP;
		nameLabel.text = ""+Managers.Player.PlayerName;
		levelLabel.text = "Level " + Managers.Player.Level;
		// The bar is set to 0 of 1 before the real value is applied.
		xpBar.SetValue(0, 1);
		xpBar.SetValue(curxp, nextxp);
		xpBar.SetText(curxp+" / "+nextxp);
	}
}
