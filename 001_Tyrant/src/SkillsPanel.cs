/*
 * Reloads the skill grid from scratch every time the panel is enabled.
 */
using UnityEngine;
using Tyrant;
using Tyrant.Data;

public class SkillsPanel : CodexPanel {

	public SkillsGrid skillGrid;

	public void OnEnable() {
		skillGrid.LoadSkills();
	}


}
