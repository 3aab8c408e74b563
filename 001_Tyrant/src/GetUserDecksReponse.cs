/*
 * Reply with the user's decks. Each "user_decks" entry that converts to true becomes a
 * ServiceDeckData, and Decks is never null after the JSON constructor.
 */
using UnityEngine;

using System.Collections.Generic;
using Tyrant.Utils;

public class GetUserDecksReponse : GameServiceResponse
{
	public List<ServiceDeckData> Decks { get; set; }
    
	public GetUserDecksReponse() : base()
	{
	}

    public GetUserDecksReponse(JSONObject json) : base(json)
    {
        Decks = new List<ServiceDeckData>();
        foreach (JSONObject j in json.GetField("user_decks").list)
        {
            if (j)
            {
                Decks.Add(new ServiceDeckData(j));
            }
        }
    }
}
