/*
 * Runs the fusion screen: it fills a recipe grid, loads one recipe into the slots, picks owned
 * units for each card requirement, and lets the player start, research or rush a fusion.
 * LoadFusion sets fusionData, which updateFusionLock, onUpdateTime and the tap handlers all read,
 * so a recipe must be loaded before those handlers run. Message listeners rerun the grid and lock
 * check when fusions or slot picks change. A one-second timer refreshes the progress panel while
 * the loaded recipe is the one being forged.
 */
using System.Collections.Generic;
using UnityEngine;

public class FusionPopup : Popup
{
	public GeneralThumbnail targetUnit;
	public FusionSlot[] slots;
	public FusionGrid fusions;
	public HomeBaseController controller;
	public GameObject fusionLock;
	public GameObject fusionPanel;
	public tk2dTextMesh numberLabel;
	public tk2dTextMesh fuseLabel;
	public GeneralThumbnail targetFusionUnit;
	public GameObject fusionProgressPanel;
	public ProgressBar fusionProgressBar;
	public tk2dTextMesh rushCostLabel;
	public tk2dTextMesh fuseTimeLabel;


	/// <summary>
	/// The recipe shown in the slots; null until LoadFusion first runs.
	/// </summary>
	protected ServiceFusionData fusionData;
	/// <summary>
	/// Rush price last computed by onUpdateTime and read by onRushTapped.
	/// </summary>
	protected int rushCost;
	protected LocalTimer updateTimer;

	void Start()
	{
		base.Start();

	}

	void OnEnable()
	{
		Messenger.AddListener("FUSIONS_UPDATED", onFusionsUpdated);
		Messenger.AddListener("FUSION_SLOTS_UPDATED", onFusionsUpdated);

		// The timer component is added once and kept across disable and enable. Its notify method
		// is given by name, so that string must match onUpdateTime.
		if (updateTimer == null)
		{
			updateTimer = gameObject.AddComponent<LocalTimer>();
			updateTimer.Interval = 1.0f;
			updateTimer.NotifyMethod = "onUpdateTime";
		}
		updateTimer.StartTimer();
	}

	void OnDisable()
	{
		// Removes the same two listeners that OnEnable added, so a hidden popup gets no updates.
		Messenger.RemoveListener("FUSIONS_UPDATED", onFusionsUpdated);
		Messenger.RemoveListener("FUSION_SLOTS_UPDATED", onFusionsUpdated);

		if (updateTimer != null)
		{
			updateTimer.StopTimer();
		}
	}

	public override void onShow()
	{
		onFusionsUpdated();
		onUpdateTime();
		if (fusionData != null)
		{
			LoadFusion(fusionData);
		}
	}

	public override void OpenPopup()
	{
		base.OpenPopup();

		onFusionsUpdated();

		ServiceUserTaskData data = Managers.Player.taskData;
		int forge_id = Managers.Player.taskData.ForgeItem;
		// A fusion already forging takes priority. Otherwise the first researched recipe in list
		// order is shown, and none is loaded if no recipe is researched.
		if (forge_id > 0)
		{
			LoadFusion(Managers.Fusion.getFusionByID(forge_id));
		}
		else
		{
			foreach (ServiceFusionData fusion in Managers.Fusion.getFusionData())
			{
				if (fusion.isResearched)
				{
					LoadFusion(fusion);
					break;
				}
			}
		}
		onUpdateTime();

		Managers.Tutorial.SendEvent("popup", "fusion", "1");
	}

	public void onFusionsUpdated()
	{
		fusions.LoadFusions(Managers.Fusion.getFusionData());
		updateFusionLock();
	}

	public void updateFusionLock()
	{
		if (fusionData != null)
		{
			bool complete = true;
			// Only card-requirement slots are checked, so item counts do not affect the lock. Any
			// such slot with unit index 0 keeps the lock shown.
			for (int index = 0; index < fusionData.CardRequirements.Count; index++)
			{
				if (slots[index].getUnitIndex() <= 0)
				{
					complete = false;
				}
			}
			fusionLock.gameObject.SetActive(complete == false);
		}
		else
		{
			fusionLock.gameObject.SetActive(true);
		}
	}

	public void LoadFusion(ServiceFusionData data)
	{
		fusionData = data;
		targetUnit.setFusion(data);
		targetFusionUnit.setFusion(data);
		fuseTimeLabel.text = FormatUtils.TimeConcise(data.FuseTime);

		// index runs on through both loops. With 2 cards and 1 item in 5 slots, slots 0-1 take the
		// cards, slot 2 the item, and slots 3-4 are hidden.
		int index = 0;
		// Units picked for the previous recipe are let go first, so they can be picked again.
		foreach (FusionSlot slot in slots)
			slot.clear();
		//Load Card requirements
		for (index = 0; index < fusionData.CardRequirements.Count; index++)
		{
			slots[index].setComponentIndex(index);
			int card_id = fusionData.CardRequirements[index];
			slots[index].setCardRequirement(card_id, Managers.Card.getMaxLevel(card_id)); 
			// Runs after this slot's requirement is set, while earlier slots already hold their
			// picks, so two requirements for the same card get different units.
			selectDefaultComponent(index, card_id);
		}

		//Load Item requirements
		foreach (ServiceItemData item in fusionData.ItemRequirements)
		{
			slots[index].setItemRequirement(item.itemID, item.quantity);
			index++;
		}

		//Clear other slots
		for (; index < slots.Length; index++) {
			slots[index].clear();
		}

		if (data.Number > 1)
		{
			numberLabel.text = "x" + data.Number;
			numberLabel.gameObject.SetActive(true);
		}
		else
		{
			numberLabel.gameObject.SetActive(false);
		}

		// For an unresearched recipe the lock is hidden, so the button opens research instead.
		if (data.isResearched)
		{
			fuseLabel.text = "Fuse";
			fuseTimeLabel.gameObject.SetActive(true);
			fusionLock.gameObject.SetActive(true);
			updateFusionLock();
		}
		else
		{
			fuseLabel.text = "Research";
			fuseTimeLabel.gameObject.SetActive(false);
			fusionLock.gameObject.SetActive(false);
		}

		onUpdateTime();

	}

	private bool isComponentUsed(int unit_index)
	{
		foreach (FusionSlot slot in slots)
		{
			if (slot.getUnitIndex() == unit_index)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Picks the highest-level owned copy of card_id that is not already in a slot. For copies at
	/// levels 3 (in a slot), 2 and 1, it picks level 2. If no copy is free, the slot stays a
	/// placeholder.
	/// </summary>
	private void selectDefaultComponent(int i, int card_id)
	{
		ServiceCardData card_data = null;

		List<ServiceCardData> inventory = Managers.Deck.Inventory;

		foreach (ServiceCardData card in inventory)
		{
			if (card.CardID == card_id)
			{
				if (card_data == null || card.Level > card_data.Level)
				{
					if (isComponentUsed(card.UnitIndex) == false)
					{
						card_data = card;
					}
				}
			}
		}


		if (card_data != null)
		{
			slots[i].setUnit(card_data.UnitIndex);
		}
	}

	public void onFusionInfoTapped()
	{

		if (fusionData.UnitID > 0)
		{
			controller.openUnitPopup(new ServiceCardData(fusionData.UnitID, null));
		}

	}

	public void onFuseTapped()
	{
		if (fusionData.isResearched)
		{
			Managers.ScreenMgr.ConfirmPopup.setConfirmCallback(onStartFusion);
			Managers.ScreenMgr.ConfirmPopup.openConfirm("Fusion", "Fusion will remove the components.  Continue?");
		}
		else
		{
			onConfirmResearch();

		}
	}

	public void onConfirmResearch()
	{
		controller.openUpgradeInfo(fusionData.UpgradeID);
	}

	public void onStartFusion()
	{
		List<int> units = new List<int>();

		// Unit indexes are sent in requirement order, taken from the first CardRequirements.Count
		// slots.
		for (int i = 0; i < fusionData.CardRequirements.Count; i++)
		{
			units.Add(slots[i].getUnitIndex());
		}

		Managers.Fusion.startFusion(fusionData.FusionID, units);
	}

	void onUpdateTime()
	{
		ServiceUserTaskData data = Managers.Player.taskData;
		int forge_id = Managers.Player.taskData.ForgeItem;

		// The progress view shows only when the player's current forge task is this recipe.
		// Otherwise the recipe panel shows if a recipe is loaded.
		if (fusionData == null || forge_id == 0 || forge_id != fusionData.FusionID)
		{
			fusionProgressPanel.gameObject.SetActive(false);
			fusionPanel.SetActive(fusionData != null);
			return;
		}
		
		fusionProgressPanel.gameObject.SetActive(true);
		fusionPanel.gameObject.SetActive(false);

		long endTime = Managers.Player.taskData.ForgeEndTime;
		long diffSeconds = endTime - Managers.GameTime.seconds;
		// Once the end time has passed, the forge result is requested and the recipe panel comes
		// back.
		if (diffSeconds < 0)
		{
			checkForgeResult();
			fusionProgressPanel.gameObject.SetActive(false);
			fusionPanel.gameObject.SetActive(true);
			return;
		}

		rushCost = Managers.Store.getSpeedUpCost((int)diffSeconds);
		rushCostLabel.text = string.Empty + rushCost;

		long startTime = Managers.Player.taskData.ForgeStartTime;
		// Example: start 100, end 160 and now 130 give a bar of 30 out of 60, with 30 seconds
		// left.
		fusionProgressBar.SetValue((int) (Managers.GameTime.seconds - startTime) , (int) (endTime - startTime));
		fusionProgressBar.SetText("Fusing - " + FormatUtils.TimeFull(diffSeconds));
	}

	void checkForgeResult()
	{
		Managers.Store.updateForge();
	}

	public void onRushTapped()
	{
		if (Managers.Player.WarBonds >= rushCost)
		{
			Managers.Store.rushForging();
		}
		else
		{
			// Asks for the shortfall: with 5 owned and a cost of 12, 7 is requested.
			Messenger<int>.Broadcast("PREMIUM_CURRENCY_REQUESTED",rushCost - Managers.Player.WarBonds);
		}
	}
}
