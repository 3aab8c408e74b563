/*
 * Purchase reply that first runs all of APIResponse's parsing and manager updates, then reads max
 * energy and stamina. The parameterless constructor starts with an empty Cards list.
 */
using UnityEngine;

using System.Collections.Generic;
using Tyrant.Utils;

public class BuyResponse : APIResponse
{
	public int MaxEnergy {get;set;}
	public int MaxStamina {get;set;}
             

	public BuyResponse() : base()
	{
		Cards = new List<ServiceCardData>();
	}

	public BuyResponse(JSONObject json) : base(json)
    {
        // get max energy / stamina if not null
        MaxEnergy = JSONUtils.ToJSONInt(json,   "max_energy");
        MaxStamina = JSONUtils.ToJSONInt(json,   "max_stamina");
	}

    public override string ToString()
    {
    	return string.Format("[BuyResponse: UserData={0}, Cards={1}]", userData, Cards);
    }
}
