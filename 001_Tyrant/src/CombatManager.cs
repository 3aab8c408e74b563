/*
 * Starts, drives and ends battles through the game service and relays results to screens by
 * broadcast messages. Each start method fires a service coroutine and, except StartTestBattle,
 * navigates to the combat screen without waiting. OnBattleStarted then stores HostID and BattleID,
 * which PlayCard, GetBattleResults and ForfeitBattle reuse. Responses update player data, and
 * COMBAT_STARTED, COMBAT_UPDATED or COMBAT_ERROR carry the outcome to listeners.
 */
using UnityEngine;

/// <summary>
/// Combat manager.  Should be used to handle game state related to any battles being engaged.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Combat Manager")]
public class CombatManager : GameManager
{
	public TCombatType CombatType;
	public int HostID;
	public long BattleID;
	public string targetID;
	public string timestamp;
	protected bool combatActive;

    public ServiceCombatData LastCombatData { get; set; }
	
	public override void Startup()
	{
		_status = TManagerStatus.Started;
		this.combatActive=false;
	}
	
	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	public void ResumeCombat()
	{
		// Resume reuses the HostID and BattleID kept from the last started battle, and the fetched
		// state arrives through OnBattleStarted like a fresh start.
		Managers.Combat.CombatType = TCombatType.Resume;
		StartCoroutine(Service.GetBattleResults(HostID, BattleID, OnBattleStarted));
		Managers.ScreenMgr.NavigateTo(TScreen.Combat, false, string.Empty);
	}

	public void StartMission()
	{
		// Determine if it's a boss or regular mission.
		var campaignId = Managers.Mission.getCurrentCampaign();
		StartCoroutine(Service.startCampaign(campaignId, OnBattleStarted));

		var serviceCampaignData = Managers.Mission.getCampaign(campaignId);
		// Mission type 2 opens the combat screen in boss mode; every other type is regular.
		string missionType = serviceCampaignData.MissionType == 2 ? "boss" : "regular";
		Managers.ScreenMgr.NavigateTo(TScreen.Combat, false, missionType);
	}

	public void StartHunting(string targetID)
	{
		this.targetID = targetID;
		// Only a timestamp equal to the empty string starts a plain hunt; any other value is sent
		// with the target to StartRevenge.
		if (timestamp == string.Empty) 
		{
			StartCoroutine (Service.StartHunting (targetID, OnBattleStarted));
		}
		else 
		{
			StartCoroutine (Service.StartRevenge (targetID, timestamp, OnBattleStarted));
		}
		Managers.ScreenMgr.NavigateTo(TScreen.Combat, false,"regular");
	}

	public void StartTestBattle(string user_id)
	{
		StartCoroutine(Service.StartHunting(user_id, OnBattleStarted));
	}
	
	private void OnBattleStarted(APIResponse response)
	{
		Debug.Log("mission started: " + response.Response.Result);
		
		// A successful call without a match found counts as failure and takes the error path.
		if(response.Response.Result && response.MatchFound)
		{
			this.HostID = response.BattleData.HostID;
			this.BattleID = response.BattleData.BattleID;

            this.LastCombatData = response.BattleData;

			this.setCombatActive(true);

			if ( response.HasUserData )
			{
				Managers.Player.UpdateUserData( response.userData );
			}

			Messenger<ServiceCombatData>.Broadcast("COMBAT_STARTED", response.BattleData);
		}
		else
		{
			// Also handed to the battle screen, which is often not up yet to hear the broadcast.
			Managers.ScreenMgr.ScreenParams["combat_error"] = response.Response.ResultMessage;
			Messenger<string>.Broadcast("COMBAT_ERROR", response.Response.ResultMessage);
		}
	}

	public void PlayCard(int cardUID, bool skipAnimations, int fieldOrder)
	{
		Debug.Log("play card: " + cardUID);
		
		StartCoroutine(Service.PlayCard(this.HostID, this.BattleID, cardUID, skipAnimations, fieldOrder, OnCardPlayed));
	}
	
	private void OnCardPlayed(APIResponse response)
	{
		if(response.Response.Result)
		{
			if ( response.HasUserData )
			{
				Managers.Player.UpdateUserData( response.userData );
			}
			
			if ( response.Cards != null )
			{
				Managers.Deck.UpdateInventory( response.Cards );
			}
		}
		else
		{
			// A failed play with no message broadcasts nothing, and LastCombatData keeps the
			// previous state.
			if(!string.IsNullOrEmpty(response.Response.ResultMessage))
				Messenger<string>.Broadcast("COMBAT_ERROR", response.Response.ResultMessage);

			return;
		}

        this.LastCombatData = response.BattleData;

	    Messenger<ServiceCombatData>.Broadcast("COMBAT_UPDATED", response.BattleData);
	}

    public void GetBattleResults()
    {
        StartCoroutine(Service.GetBattleResults(HostID, BattleID, OnBattleResultsReceived));
    }

	/// <summary>
	/// Unlike the play and forfeit handlers, this leaves LastCombatData unchanged and only
	/// broadcasts the new state.
	/// </summary>
	private void OnBattleResultsReceived(APIResponse response)
	{

		if(response.Response.Result)
		{
			if ( response.HasUserData )
			{
				Managers.Player.UpdateUserData( response.userData );
			}
		}
		else
		{
			Messenger<string>.Broadcast("COMBAT_ERROR", response.Response.ResultMessage);
			return;
		}

		Messenger<ServiceCombatData>.Broadcast("COMBAT_UPDATED", response.BattleData);
	}
	
	public void ForfeitBattle()
	{
		StartCoroutine(Service.ForfeitBattle(HostID, BattleID, OnBattleForfeited));
	}
	
	private void OnBattleForfeited(APIResponse response)
	{
		if(response.Response.Result)
		{
			if ( response.HasUserData )
			{
				Managers.Player.UpdateUserData( response.userData );
			}
		}
		else
		{
			Messenger<string>.Broadcast("COMBAT_ERROR", response.Response.ResultMessage);
			return;
		}

        LastCombatData = response.BattleData;

	    Messenger<ServiceCombatData>.Broadcast("COMBAT_UPDATED", response.BattleData);
	}

	public bool isCombatActive()
	{
		return this.combatActive;
	}

	public void setCombatActive(bool combatActive)
	{
		this.combatActive = combatActive;
		// Clearing resets the stored battle ids to 0, so later play, result or forfeit calls no
		// longer name the previous battle.
		if(!combatActive)
		{
		    LastCombatData = null;
			HostID = 0;
			BattleID = 0;
		}
	}
}
