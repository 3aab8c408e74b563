/*
 * Grid cell for a skill: it shows the icon, name and description, or the first sprite and blank
 * text when the data is not a SkillType.
 */
using UnityEngine;
using Tyrant.Data;
using Tyrant.Utils;

public class SkillElement: GridElement {

	public tk2dSprite Icon;
	public tk2dTextMesh Name;
	public tk2dTextMesh Description;

	public override void UpdateElement(int index, DataObject data)
	{
		base.UpdateElement(index, data);

		SkillType skillType = data as SkillType;
	
		if ( skillType != null )
		{
			Icon.SetSprite( skillType.Icon + " 1");
			Name.text = skillType.Name;
			Description.text = skillType.Desc;
		}
		else
		{
			Icon.SetSprite( 0 );
			Name.text = string.Empty;
			Description.text = string.Empty;
		}
	}

}
