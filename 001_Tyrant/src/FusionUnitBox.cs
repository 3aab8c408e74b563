/*
 * Shows one recipe in the scrolling fusion grid: its result, plus a lock while it is unresearched.
 * Tapping it loads the recipe into the popup.
 */
using UnityEngine;
using Tyrant.Utils;

public class FusionUnitBox : SwipeElement
{
	public GeneralThumbnail thumbnail;
	public FusionPopup fusionPopup;

	public tk2dBaseSprite lockSprite;

	public HomeBaseController controller;

	protected ServiceFusionData fusionData;

	public override void UpdateElement(int index, DataObject data)
	{
		_index = index;
		fusionData = (ServiceFusionData) data; 
		// A null entry leaves the previous visuals in place.
		if (fusionData == null)
		{
			return;
		}

		thumbnail.setFusion(fusionData);

		lockSprite.gameObject.SetActive(!fusionData.isResearched);


	}

	public void onTapped()
	{
		if (fusionData == null)
		{
			return;
		}
		if (fusionData.isResearched == false)
		{
			fusionPopup.LoadFusion(fusionData);
		}
		else
		{
			fusionPopup.LoadFusion(fusionData);
		}
	}

	public void onConfirmResearch()
	{
		controller.openUpgradeInfo(fusionData.UpgradeID);
	}
}
