using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The map's locations and the player's campaigns with their progress. The current campaign is
/// the first one not yet finished, or the last one when all are.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Mission Manager")]
public class MissionManager : GameManager
{
	public List<Location> Locations { get; set; }
	public List<ServiceCampaignData> CurrentCampaigns { get; set; }

	public int CurrentLocationID
	{
		get
		{
			ServiceCampaignData campaign = getCampaign(getCurrentCampaign());
			return campaign != null ? campaign.LocationID : 0;
		}
	}

	/// <summary>
	/// The highest campaign id whose missions are all done; 0 when none is.
	/// </summary>
	public int MaxCampaignCompleted
	{
		get
		{
			int max = 0;
			foreach (ServiceCampaignData c in CurrentCampaigns)
			{
				if (c.Progress > 0 && c.Progress >= c.MaxProgress && c.CampaignID > max) max = c.CampaignID;
			}
			return max;
		}
	}

	public override void Startup()
	{
		if (Locations == null) Locations = new List<Location>();
		if (CurrentCampaigns == null) CurrentCampaigns = new List<ServiceCampaignData>();

		OnInitialDataUpdated();
		Messenger.AddListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		Messenger.RemoveListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
		_status = TManagerStatus.Shutdown;
	}

	/// <summary>
	/// The start-up reply skips updateData, so its locations and campaigns are taken from here.
	/// </summary>
	private void OnInitialDataUpdated()
	{
		InitResponse init = Managers.Initialization.LastResponse;
		if (init == null) return;
		if (init.Locations != null) Locations = init.Locations;
		if (init.CurrentCampaigns != null) CurrentCampaigns = init.CurrentCampaigns;
	}

	public Location LocationByID(int locationID)
	{
		return Locations.Find(l => l.ID == locationID);
	}

	public int getCurrentCampaign()
	{
		ServiceCampaignData open = CurrentCampaigns.Find(c => c.Progress < c.MaxProgress);
		if (open == null && CurrentCampaigns.Count > 0) open = CurrentCampaigns[CurrentCampaigns.Count - 1];
		return open != null ? open.CampaignID : 0;
	}

	public ServiceCampaignData getCampaign(int campaignID)
	{
		return CurrentCampaigns.Find(c => c.CampaignID == campaignID);
	}

	public int getCampaignProgress(int campaignID)
	{
		ServiceCampaignData campaign = getCampaign(campaignID);
		return campaign != null ? campaign.Progress : 0;
	}
}
