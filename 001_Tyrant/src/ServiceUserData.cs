/*
 * Holds the player's profile from user_data: level and XP, currencies, ratings, settings and
 * notification times. The JSON constructor maps at once. The empty one leaves every member at its
 * type default, so Level is 0 there, while Map passes 1 as Level's fallback.
 */
using Tyrant.Utils;

/// <summary>
/// The player's profile, currencies and settings (user_data).
/// </summary>
public class ServiceUserData : ServiceData
{
	public string Name { get; set; }
	public int Level { get; set; }
	public int XP { get; set; }
	public int BaseXP { get; set; }
	public int NextXP { get; set; }
	public int WarBonds { get; set; }
	public int Gold { get; set; }
	public int SalvagePoints { get; set; }
	public int TrophyRating { get; set; }
	public int Stars { get; set; }
	public bool SoundSetting { get; set; }
	public bool MusicSetting { get; set; }
	public int TutorialSetting { get; set; }
	public long EnergyNotificationTime { get; set; }
	public long StaminaNotificationTime { get; set; }

	public ServiceUserData()
	{
	}

	public ServiceUserData(JSONObject json)
	{
		Map(json);
	}

	public override void Map(JSONObject json)
	{
		Name = JSONUtils.ToJSONString(json, "name");
		Level = JSONUtils.ToJSONInt(json, "level", 1);
		XP = JSONUtils.ToJSONInt(json, "xp");
		BaseXP = JSONUtils.ToJSONInt(json, "base_xp");
		NextXP = JSONUtils.ToJSONInt(json, "next_xp");
		WarBonds = JSONUtils.ToJSONInt(json, "war_bonds");
		Gold = JSONUtils.ToJSONInt(json, "gold");
		SalvagePoints = JSONUtils.ToJSONInt(json, "salvage_points");
		TrophyRating = JSONUtils.ToJSONInt(json, "trophy_rating");
		Stars = JSONUtils.ToJSONInt(json, "stars");
		// Sound and music pass true as their fallback, so both start on unless the reply says
		// otherwise.
		SoundSetting = JSONUtils.ToJSONBool(json, "sound_setting", true);
		MusicSetting = JSONUtils.ToJSONBool(json, "music_setting", true);
		// TutorialSetting is an int, not a bool, so it can hold more than an on or off state.
		TutorialSetting = JSONUtils.ToJSONInt(json, "tutorial_setting");
		EnergyNotificationTime = JSONUtils.ToJSONLong(json, "energy_notification_time");
		StaminaNotificationTime = JSONUtils.ToJSONLong(json, "stamina_notification_time");
	}
}
