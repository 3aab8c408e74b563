using Tyrant.Utils;

/// <summary>
/// Advice after a defeat. type picks where its button leads: 1 squad bay, 2 research, 3 fusion,
/// 4 store.
/// </summary>
public class ServiceBattleMessage : ServiceData
{
	public string message { get; set; }
	public string buttonLabel { get; set; }
	public int type { get; set; }

	public ServiceBattleMessage()
	{
	}

	public ServiceBattleMessage(JSONObject json)
	{
		Map(json);
	}

	public override void Map(JSONObject json)
	{
		message = JSONUtils.ToJSONString(json, "message");
		buttonLabel = JSONUtils.ToJSONString(json, "button_label");
		type = JSONUtils.ToJSONInt(json, "type");
	}
}
