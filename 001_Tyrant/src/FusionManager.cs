/*
 * Stores the fusion recipes the server sends and broadcasts FUSIONS_UPDATED whenever they change
 * or a fusion request returns. startFusion sends the request as a coroutine. On success the recipe
 * is looked up by ID to record the fused unit or item for achievements; on failure the server's
 * message is shown.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The fusion recipes the server sent, and starting a fusion.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Fusion Manager")]
public class FusionManager : GameManager
{
	protected List<ServiceFusionData> _fusions = new List<ServiceFusionData>();

	public override void Startup()
	{
		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	public void setFusionData(List<ServiceFusionData> fusions)
	{
		_fusions = fusions;
		Messenger.Broadcast("FUSIONS_UPDATED");
	}

	public List<ServiceFusionData> getFusionData()
	{
		return _fusions;
	}

	public ServiceFusionData getFusionByID(int fusionID)
	{
		return _fusions.Find(f => f.FusionID == fusionID);
	}

	public int getNumFusions()
	{
		return _fusions.Count;
	}

	public void startFusion(int fusionID, List<int> unitIndices)
	{
		// The lambda carries fusionID into the reply handler, which needs it to find the recipe.
		StartCoroutine(Service.startFusion(fusionID, unitIndices, response => onFusionStarted(fusionID, response)));
	}

	protected void onFusionStarted(int fusionID, APIResponse response)
	{
		if (!response.Response.Result)
		{
			if (!string.IsNullOrEmpty(response.Response.ResultMessage)) Managers.ScreenMgr.Say(response.Response.ResultMessage);
		}
		else
		{
			ServiceFusionData fusion = getFusionByID(fusionID);
			// One recipe can record both a unit and an item. An ID of 0, or a recipe missing from
			// the list, records nothing.
			if (fusion != null && fusion.UnitID > 0) Managers.Achievement.recordFusion(fusion.UnitID);
			if (fusion != null && fusion.ItemID > 0) Managers.Achievement.recordFuseEquipment(fusion.ItemID);
		}
		// The reply's task data and units are in place by now, so the popup redraws from them.
		Messenger.Broadcast("FUSIONS_UPDATED");
	}
}
