/*
 * Caches the faction list, level data and the player's own faction info from server data, and
 * broadcasts FACTION_INFO_UPDATED after each update and each join or leave reply so listeners
 * redraw. Join and leave run as Service coroutines; a failed reply shows the server's message, and
 * a successful leave clears the player's faction.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The factions, the player's own faction and joining or leaving one through the server.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Faction Manager")]
public class FactionManager : GameManager
{
	public List<ServiceFactionData> factions = new List<ServiceFactionData>();
	protected List<ServiceFactionLevelData> _levels = new List<ServiceFactionLevelData>();
	public int levelReq = 1;

	protected ServiceFactionInfoData _myFaction;

	public override void Startup()
	{
		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	public void UpdateFactions(List<ServiceFactionData> data)
	{
		factions = data;
		Messenger.Broadcast("FACTION_INFO_UPDATED");
	}

	public void UpdateFactionLevels(List<ServiceFactionLevelData> data)
	{
		_levels = data;
		Messenger.Broadcast("FACTION_INFO_UPDATED");
	}

	public void UpdateMyFaction(ServiceFactionInfoData info)
	{
		_myFaction = info;
		Messenger.Broadcast("FACTION_INFO_UPDATED");
	}

	public void setConfig(int levelReq)
	{
		this.levelReq = levelReq;
	}

	public ServiceFactionData getFaction(int factionID)
	{
		// Returns null when no faction has that id.
		return factions.Find(f => f.id == factionID);
	}

	/// <summary>
	/// 0 when the player is in no faction.
	/// </summary>
	public int getMyFactionID()
	{
		return _myFaction != null ? _myFaction.factionID : 0;
	}

	public ServiceFactionInfoData getMyFactionInfo()
	{
		return _myFaction;
	}

	public void joinFaction(int factionID)
	{
		// OnFactionReply changes no faction state; it only reports a failure and broadcasts.
		StartCoroutine(Service.joinFaction(factionID, OnFactionReply));
	}

	public void leaveFaction()
	{
		StartCoroutine(Service.leaveFaction(OnLeaveReply));
	}

	protected void OnLeaveReply(APIResponse response)
	{
		// A leave reply without faction_info still leaves the player factionless.
		if (response.Response.Result && getMyFactionID() > 0) _myFaction = null;
		// The faction is cleared before the shared handler runs, so listeners of its broadcast
		// already see the player as factionless.
		OnFactionReply(response);
	}

	protected void OnFactionReply(APIResponse response)
	{
		// A failure with an empty message shows nothing, but the broadcast below still goes out.
		if (!response.Response.Result && !string.IsNullOrEmpty(response.Response.ResultMessage))
		{
			Managers.ScreenMgr.Say(response.Response.ResultMessage);
		}
		Messenger.Broadcast("FACTION_INFO_UPDATED");
	}
}
