using Tyrant.Utils;

/// <summary>
/// One line of dialogue. From XML (TutorialMapper) or from JSON with the same names: commander,
/// is_enemy, text, move_camera, skill, icon, icon_label.
/// </summary>
public class MissionSpeechLine : ServiceData
{
	public string CommanderID { get; set; }
	public bool isEnemy { get; set; }
	public string Speech { get; set; }
	public int CameraPosition { get; set; }
	public string Skill { get; set; }
	public string Icon { get; set; }
	public string IconName { get; set; }

	public MissionSpeechLine()
	{
		CommanderID = "elia";
		Speech = Skill = Icon = IconName = string.Empty;
		CameraPosition = -1;
	}

	public override void Map(JSONObject json)
	{
		CommanderID = JSONUtils.ToJSONString(json, "commander", "elia");
		isEnemy = JSONUtils.ToJSONBool(json, "is_enemy");
		Speech = JSONUtils.ToJSONString(json, "text");
		CameraPosition = JSONUtils.ToJSONInt(json, "move_camera", -1);
		Skill = JSONUtils.ToJSONString(json, "skill");
		Icon = JSONUtils.ToJSONString(json, "icon");
		IconName = JSONUtils.ToJSONString(json, "icon_label");
	}
}
