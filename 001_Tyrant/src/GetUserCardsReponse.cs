/*
 * Reply with the user's cards, built from the keyed "user_cards" object, and Cards stays empty
 * when that object is absent. count advances on every entry, including ones that convert to false
 * and are skipped, so each card keeps the key at its own position.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using Tyrant.Utils;

public class GetUserCardsReponse : GameServiceResponse
{
	public List<ServiceCardData> Cards {get;set;}

    public GetUserCardsReponse() : base()
	{
		
	}

    public GetUserCardsReponse(JSONObject json) : base(json)
    {
        Cards = new List<ServiceCardData>();
        int count = 0;
        JSONObject cards = json.GetField("user_cards");
        if (cards == null)
            return;
        foreach (JSONObject j in cards.list)
        {
            if (j)
            {
                Cards.Add(new ServiceCardData(Convert.ToInt32(cards.keys[count]), j));
            }
            count++;
        }
	}
}
