/*
 * Account reply that reads new credentials, the name message, the platform link, two flags, user
 * data, and the user's cards and decks. Cards come from the keyed "user_cards" object, whose keys
 * are passed in as card IDs. Decks are read only when that object is present, so Decks stays null
 * otherwise.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using Tyrant.Utils;

public class GetUserAccountResponse : GameServiceResponse
{
	public string NewPassword { get; set; }
    public string NewName { get; set; }
    public string NewUser { get; set; }
    public string NameMessage { get; set; }
    public string PlatformLink { get; set; }
    public bool UseStaging { get; set; }
    public bool IsNewInstall { get; set; }
    public ServiceUserData UserData { get; set; }

    public List<ServiceCardData> Cards { get; set; }
    public List<ServiceDeckData> Decks { get; set; }

	public GetUserAccountResponse()
        : base()
	{
	}

    public GetUserAccountResponse(JSONObject json)
        : base(json)
    {
        NewPassword = JSONUtils.ToJSONString(json, "new_password");
        NewName = JSONUtils.ToJSONString(json, "new_name");
        NewUser = JSONUtils.ToJSONString(json, "new_user");
        NameMessage = JSONUtils.ToJSONString(json, "name_message");
        PlatformLink = JSONUtils.ToJSONString(json, "platform_link");
        // UseStaging is true for any positive value, but IsNewInstall only for exactly 1.
        UseStaging = JSONUtils.ToJSONInt(json, "use_staging") > 0 ? true : false;
        IsNewInstall = JSONUtils.ToJSONInt(json, "new_install") == 1 ? true : false;
        UserData = new ServiceUserData(json.GetField("user_data"));
        Cards = new List<ServiceCardData>();
        // count walks cards.keys in step with cards.list and advances even past skipped entries,
        // so entry 3 always pairs with key 3. Convert.ToInt32 throws a FormatException on a
        // non-numeric key.
        int count = 0;
        JSONObject cards = json.GetField("user_cards");
        if (cards != null)
        {
            foreach (JSONObject j in cards.list)
            {
                if (j)
                {
                    Cards.Add(new ServiceCardData(Convert.ToInt32(cards.keys[count]), j));
                }
                count++;
            }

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
}
