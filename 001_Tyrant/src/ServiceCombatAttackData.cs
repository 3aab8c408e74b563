using Tyrant.Utils;

/// <summary>
/// One attack in a battle turn: the attacking card, the card hit (0 = the other side's base, no
/// unit) and the damage dealt, with the skill that dealt it when there is one.
/// </summary>
public class ServiceCombatAttackData : ServiceData
{
	public int SourceUID { get; set; }
	public int TargetUID { get; set; }
	public int Damage { get; set; }
	public string Skill { get; set; }

	public override void Map(JSONObject json)
	{
		base.Map(json);
		SourceUID = JSONUtils.ToJSONInt(json, "source_uid", 0);
		TargetUID = JSONUtils.ToJSONInt(json, "target_uid", 0);
		Damage = JSONUtils.ToJSONInt(json, "damage", 0);
		Skill = JSONUtils.ToJSONString(json, "skill", string.Empty);
	}
}
