using UnityEngine;

/// <summary>
/// The reply to setUserFlag; as an APIResponse it applies the user_data it carries.
/// </summary>
public class SetUserFlagResponse : APIResponse
{
	public SetUserFlagResponse() : base()
	{
	}

	public SetUserFlagResponse(JSONObject json) : base(json)
	{
	}
}
