/*
 * Base for server replies. The JSON constructor wraps the reply in basic and request data, sends
 * achievement progress and completed achievements to the achievement manager, and checks the
 * reply's version. Derived constructor bodies run after this, so these updates always happen
 * before any subclass parsing.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using Tyrant.Utils;

public abstract class GameServiceResponse
{
    public ServiceBasicData Response { get; set; }
    public ServiceRequestData Request { get; set; }

    /// <summary>
    /// Leaves Response and Request null and calls no manager.
    /// </summary>
    public GameServiceResponse()
	{
	}

    public GameServiceResponse( JSONObject json )
    {
        Response = new ServiceBasicData(json);
        Request = new ServiceRequestData(json);

        if (json.HasField("user_achievements"))
        {
            List<ServiceAchievementData> achievementData = new List<ServiceAchievementData>();
            foreach (JSONObject j in json.GetField("user_achievements").list)
            {
                achievementData.Add(new ServiceAchievementData(j));
            }
            Managers.Achievement.UpdateAchievements( achievementData );
        }

        if (json.HasField("completed_achievements"))
        {
            List<ServiceAchievementData> achievementData = new List<ServiceAchievementData>();
            foreach (JSONObject j in json.GetField("completed_achievements").list)
            {
                achievementData.Add(new ServiceAchievementData(j));
            }
            Managers.Achievement.UpdateCompleted( achievementData );
        }

        // Runs for every JSON reply, including ones without achievement fields.
        Managers.Initialization.CheckVersion(Response.Version);
    }
}
