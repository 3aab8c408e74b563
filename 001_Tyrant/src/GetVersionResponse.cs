/*
 * Reply that carries only the base work of achievement updates and the version check.
 */
using UnityEngine;

using Tyrant.Utils;

public class GetVersionResponse : GameServiceResponse
{
	public GetVersionResponse() : base()
	{
	}

    public GetVersionResponse(JSONObject json)
        : base(json)
    {
    }
}
