/*
 * Reply that lists purchase identifiers, read from "identifiers" after the base achievement and
 * version handling.
 */
using UnityEngine;

using System.Collections.Generic;
using Tyrant.Utils;

public class GetPurchaseIdentifiersResponse : GameServiceResponse
{
	public List<ServicePurchaseIdentifierData> Identifiers;

    public GetPurchaseIdentifiersResponse() : base()
	{
        
	}

    public GetPurchaseIdentifiersResponse(JSONObject json) : base(json)
    {
        Identifiers = JSONUtils.ToJSONList<ServicePurchaseIdentifierData>( json, "identifiers" );
	}
}
