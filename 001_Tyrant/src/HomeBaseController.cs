using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Controller of the Base screen: opens the base popups, hides the helicarrier while a popup
/// covers it, keeps the heli tooltips and their gauges current, and, once the screen has loaded,
/// acts on the ScreenParams that the navigation left for it.
/// </summary>
public class HomeBaseController : MonoBehaviour
{
	public EquipmentPopup equipmentPopup;
	public UnitInfoPopup unitPopup;
	public HeliUpgradeInfoPopup upgradeInfoPopup;
	public HeliUpgradePopup upgradePopup;
	public SquadPopup squadPopup;
	public FusionPopup fusionPopup;
	public GameObject heli;
	public Camera heliCamera;
	public HelicarrierButton[] heliButtons = new HelicarrierButton[0];

	protected LocalTimer timer;
	protected bool heliVisible = true;

	void Awake()
	{
		Messenger.AddListener("SCREEN_LOADED", onScreenLoaded);
		Messenger.AddListener("UPGRADES_UPDATED", onUpdateTime);
		Messenger<int>.AddListener("COLLECTED_MONEY", onCollectedMoney);
	}

	void OnDestroy()
	{
		Messenger.RemoveListener("SCREEN_LOADED", onScreenLoaded);
		Messenger.RemoveListener("UPGRADES_UPDATED", onUpdateTime);
		Messenger<int>.RemoveListener("COLLECTED_MONEY", onCollectedMoney);
	}

	void Start()
	{
		timer = gameObject.AddComponent<LocalTimer>();
		timer.Interval = 1f;
		timer.NotifyMethod = "onUpdateTime";
		timer.StartTimer();
		onUpdateTime();
	}

	/// <summary>
	/// CombatOutcomePopup asks for a popup with "squadbay", "heliupgrade" (an upgrade id), "fuse"
	/// or "store"; the EditDeck and Fusion navigations add "edit" and "fusion" (a fusion id or "").
	/// </summary>
	void onScreenLoaded()
	{
		Dictionary<string, string> screenParams = Managers.ScreenMgr.ScreenParams;
		if (screenParams == null)
			return;

		string value;
		int id;
		if (screenParams.ContainsKey("squadbay") || screenParams.ContainsKey("edit"))
		{
			squadPopup.OpenPopup();
		}
		else if (screenParams.TryGetValue("heliupgrade", out value))
		{
			onTapUpgradeHeli(int.Parse(value));
		}
		else if (screenParams.ContainsKey("fuse"))
		{
			fusionPopup.OpenPopup();
		}
		else if (screenParams.TryGetValue("fusion", out value))
		{
			fusionPopup.OpenPopup();
			if (int.TryParse(value, out id) && id > 0)
				fusionPopup.LoadFusion(Managers.Fusion.getFusionByID(id));
		}
		else if (screenParams.ContainsKey("store"))
		{
			Managers.ScreenMgr.NavigateTo(TScreen.Store);
		}
	}

	/// <summary>
	/// The generator tooltip shows how full the bank is, the research one the running research.
	/// </summary>
	void onUpdateTime()
	{
		foreach (HelicarrierButton button in heliButtons)
		{
			if (heliVisible)
				button.updateTooltipVisibility();

			if (button.id == HelicarrierButton.HELI_GENERATOR)
			{
				button.getTooltip().setProgress(Managers.Upgrade.getBankPercentFull());
			}
			else if (button.id == HelicarrierButton.HELI_RESEARCH)
			{
				if (Managers.Upgrade.isUpgrading())
				{
					long start = Managers.Upgrade.getUpgradeStartTime();
					long end = Managers.Upgrade.getUpgradeEndTime();
					button.getTooltip().setProgress(end > start ? (float)(Managers.GameTime.seconds - start) / (end - start) : 1f);
				}
				else
				{
					button.getTooltip().gauge.gameObject.SetActive(false);
				}
			}
		}
	}

	void onCollectedMoney(int amount)
	{
		Managers.ScreenMgr.Notify("+" + amount.ToString("n0") + " " + StoreController.SOFT_CURRENCY_NAME);
	}

	public void onTapHeli(int heliButtonId)
	{
		switch (heliButtonId)
		{
			case HelicarrierButton.HELI_GENERATOR:
				Managers.Upgrade.collectMoney();
				break;
			case HelicarrierButton.HELI_SQUADS:
				squadPopup.OpenPopup();
				break;
			case HelicarrierButton.HELI_RESEARCH:
				upgradePopup.OpenPopup(0);
				break;
			case HelicarrierButton.HELI_ARMORY:
				fusionPopup.OpenPopup();
				break;
			case HelicarrierButton.HELI_STORE:
				Managers.ScreenMgr.NavigateTo(TScreen.Store);
				break;
		}
	}

	/// <summary>
	/// Opens the research list on that upgrade (e.g. 4, the squad bay).
	/// </summary>
	public void onTapUpgradeHeli(int id)
	{
		upgradePopup.OpenPopup(id);
	}

	public void openUpgradeInfo(int upgradeID)
	{
		upgradeInfoPopup.OpenPopup(upgradeID);
	}

	public void openUnitPopup(int unitIndex)
	{
		unitPopup.OpenPopup(unitIndex);
	}

	public void openUnitPopup(ServiceCardData card)
	{
		unitPopup.OpenPopup(card);
	}

	/// <summary>
	/// The heli and its tooltips (separate objects) are hidden together.
	/// </summary>
	public void setHeliVisible(bool visible)
	{
		heliVisible = visible;
		heli.SetActive(visible);
		foreach (HelicarrierButton button in heliButtons)
		{
			if (visible)
				button.updateTooltipVisibility();
			else
				button.getTooltip().gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Where the heli spot with that id is on the UI, from the 3D camera that shows the heli.
	/// </summary>
	public Vector3 getHeliScreenPosition(int heliButtonId)
	{
		foreach (HelicarrierButton button in heliButtons)
		{
			if (button.id == heliButtonId)
				return ScreenUtil.getScreenPos(heliCamera, button.transform.position, 0);
		}
		return Vector3.zero;
	}
}
