/*
 * Refills the paged grid with the skill type for each ID from the skill factory, then marks the
 * grid dirty.
 */
using UnityEngine;
using Tyrant.Data;

public class SkillsGrid: PagedGrid {

	public void LoadSkills()
	{
		EmptyData ();

		string[] skillIDs = CardSkillFactory.GetSkillIDs();
		
		foreach ( string skillID in skillIDs )
		{
			SkillType skillType = Managers.Card.GetSkillTypeByID(skillID);
			AddData(skillType);
		}
		
		_dirty=true;
	}

}
