using System.Collections.Generic;
using Tyrant.Utils;

/// <summary>
/// An achievement's name, the credits it pays and its progress; speechOpen is the dialogue shown
/// when it opens (never null).
/// </summary>
public class ServiceAchievementData : ServiceData
{
	public int achievement_id { get; set; }
	public string name { get; set; }
	public int reward_gold { get; set; }
	public int progress { get; set; }
	public int max_progress { get; set; }
	public List<MissionSpeechLine> speechOpen { get; set; }

	public ServiceAchievementData()
	{
		speechOpen = new List<MissionSpeechLine>();
	}

	public ServiceAchievementData(JSONObject json) : this()
	{
		Map(json);
	}

	public override void Map(JSONObject json)
	{
		achievement_id = JSONUtils.ToJSONInt(json, "achievement_id");
		name = JSONUtils.ToJSONString(json, "name");
		reward_gold = JSONUtils.ToJSONInt(json, "reward_gold");
		progress = JSONUtils.ToJSONInt(json, "progress");
		max_progress = JSONUtils.ToJSONInt(json, "max_progress");
		speechOpen = JSONUtils.ToJSONList<MissionSpeechLine>(json, "speech_open") ?? new List<MissionSpeechLine>();
	}
}
