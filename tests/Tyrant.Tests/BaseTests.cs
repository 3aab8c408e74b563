/*
 * Builds the Base scene by hand and checks its helicarrier hotspots. The tests cover which
 * hotspots are enabled by completed campaigns, fusion data and the tutorial arrow, how a tap opens
 * the research popup with a cooldown, how tooltips follow a camera drag, and how the generator's
 * bank grows and is collected through the server. BaseScene.Build wires the scene while its root
 * is inactive. Tests swap in their own campaigns, fusions or task data, and each one restores them
 * and calls BaseScene.Close in finally.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;
using _MessengerCallbacks;

// The Base scene as its file holds it: the controller, the research popups and the heli hotspots
// with their tooltip prefab; and the test's own inputs for the managers.
internal static class BaseScene
{
	/// <summary>
	/// Set once the tooltip prefab is registered; the registration outlives each scene, so later
	/// builds reuse it.
	/// </summary>
	static bool _prefab;

	public static HomeBaseController Build()
	{
		if (!_prefab)
		{
			GameObject assets = Host.Named("Prefabs", null);
			// The holder stays inactive, so the registered tooltip template never runs by itself.
			assets.SetActive(false);
			HelicarrierTooltip tip = Host.Blank<HelicarrierTooltip>("HeliTooltip", assets);
			tip.gameObject.AddComponent<TutorialElement>().highlight = Host.Named("Highlight", tip.gameObject);
			tk2dButton tap = tip.gameObject.AddComponent<tk2dButton>();
			tap.targetObject = tip.gameObject;
			tap.messageName = "onTap";
			EngineHost.RegisterResource("UI/HeliTooltip", tip.gameObject);
			_prefab = true;
		}
		GameObject root = Host.Named("BaseScene", null);
		// The root is built inactive, so the components' Awake and OnEnable run only at
		// SetActive(true) below, when every field is wired. The two frames after that let Start
		// and the first updates run.
		root.SetActive(false);
		HomeBaseController home = root.AddComponent<HomeBaseController>();
		home.heli = Host.Named("Heli", root);
		home.heliCamera = Host.Named("HeliCamera", root).AddComponent<Camera>();
		home.upgradeInfoPopup = Part<HeliUpgradeInfoPopup>("HeliUpgradeInfoPopup", root, home);
		home.upgradeInfoPopup.statPanel.skills = new SkillDisplay[0];
		HeliUpgradePopup popup = home.upgradePopup = Part<HeliUpgradePopup>("HeliUpgradePopup", root, home);
		HeliUpgradeList list = popup.upgradeList;
		list.Columns = 10;
		list.hideCompletedBox.checkMark = Host.Named("CheckMark", list.hideCompletedBox.gameObject);
		list.Template = Part<HeliUpgradeBox>("HeliUpgradeBox", list.gameObject, home, popup);
		list.Template.gameObject.SetActive(false);
		popup.categoryButtons = new ResearchCategoryBox[3];
		for (int i = 0; i < 3; i++)
		{
			popup.categoryButtons[i] = Part<ResearchCategoryBox>("Category" + i, popup.gameObject, popup);
			popup.categoryButtons[i].categoryID = new int[] { 1, 2, 4 }[i];
		}
		List<HelicarrierButton> buttons = new List<HelicarrierButton>();
		// Hotspot ids follow this order from 1: Generator is 1, Research 3, Command 7. The tests
		// index heliButtons the same way, from 0.
		foreach (string spot in "Generator Squads Research Armory Store Guild Command".Split(' '))
		{
			HelicarrierButton b = Host.Named(spot, home.heli).AddComponent<HelicarrierButton>();
			b.controller = home;
			b.id = buttons.Count + 1;
			b.name = spot;
			buttons.Add(b);
		}
		home.heliButtons = buttons.ToArray();
		root.SetActive(true);
		Game.Frames(2);
		return home;
	}

	// A blank part with the scene's own objects in the fields of their types.
	static T Part<T>(string name, GameObject parent, params Component[] wired) where T : Component
	{
		T c = Host.Blank<T>(name, parent);
		// For each public field of T whose type accepts a wired component, the blank's own object
		// in that field is switched off and the field is pointed at the wired one. The current
		// value is cast to Component first, so each matching field must already hold a component.
		foreach (FieldInfo f in typeof(T).GetFields())
		{
			foreach (Component w in wired)
			{
				if (f.FieldType.IsInstanceOfType(w))
				{
					((Component)f.GetValue(c)).gameObject.SetActive(false);
					f.SetValue(c, w);
				}
			}
		}
		return c;
	}

	/// <summary>
	/// Rushes any running upgrade and waits for it to end, then closes popups one per frame until
	/// none is open, then destroys the scene. home is null when Build failed. The final frame lets
	/// the destroy take effect.
	/// </summary>
	public static void Close(HomeBaseController home)
	{
		if (Managers.Upgrade.isUpgrading())
		{
			Managers.Upgrade.rushUpgrade();
			Game.Until(() => !Managers.Upgrade.isUpgrading());
		}
		while (Managers.ScreenMgr.IsPopupOpen)
		{
			Managers.ScreenMgr.CloseActivePopup();
			Game.Frames(1);
		}
		if (home != null)
			Object.Destroy(home.gameObject);
		Game.Frames(1);
	}

	public static TutorialArrowPrompt Arrow()
	{
		// Reads the tutorial manager's private arrow prompt by field name through reflection; User
		// does the same for the player's private user data.
		return (TutorialArrowPrompt)typeof(TutorialManager).GetField("_arrowPrompt", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Managers.Tutorial);
	}

	public static ServiceUserData User()
	{
		return (ServiceUserData)typeof(PlayerManager).GetField("_user", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Managers.Player);
	}

	// Waits until the game says the line (a tutorial line may come first).
	public static void Says(string line)
	{
		Game.Until(() => Managers.ScreenMgr.DialogPopup.isOpen() && Managers.ScreenMgr.DialogPopup.messageLabel.text == line, 10);
	}
}

public class BaseTests
{
	/// <summary>
	/// Each id becomes a campaign with progress 3 of 3, which counts as completed.
	/// </summary>
	static List<ServiceCampaignData> Completed(params int[] ids)
	{
		List<ServiceCampaignData> list = new List<ServiceCampaignData>();
		foreach (int id in ids)
			list.Add(new ServiceCampaignData { CampaignID = id, Progress = 3, MaxProgress = 3 });
		return list;
	}

	[Fact]
	public void J14_TappingAHotspotOpensItsPopupOncePerSecond()
	{
		Game.Ready();
		List<ServiceCampaignData> campaigns = Managers.Mission.CurrentCampaigns;
		TutorialElement pointed = BaseScene.Arrow().Origin;
		HomeBaseController home = null;
		try
		{
			// With the arrow cleared, hotspots follow campaigns alone. Completing campaigns 1 and
			// 2 enables Research, at index 2.
			BaseScene.Arrow().Origin = null;
			Managers.Mission.CurrentCampaigns = Completed(1, 2);
			home = BaseScene.Build();
			Game.Frames(35);
			tk2dButton tap = home.heliButtons[2].getTooltip().GetComponent<tk2dButton>();

			Assert.True(tap.Press());
			Assert.True(home.upgradePopup.isShowing());
			Assert.Equal(1, Managers.Upgrade.getDefinition(home.upgradePopup.getUpgradeID()).Category);
			home.upgradePopup.ClosePopup();
			// 15 frames after the close, a tap is accepted but opens nothing. After 20 more
			// frames, 35 in all, the same tap opens the popup again.
			Game.Frames(15);
			Assert.True(tap.Press());
			Assert.False(home.upgradePopup.isOpen());
			Game.Frames(20);
			Assert.True(tap.Press());
			Assert.True(home.upgradePopup.isShowing());
		}
		finally
		{
			BaseScene.Arrow().Origin = pointed;
			Managers.Mission.CurrentCampaigns = campaigns;
			BaseScene.Close(home);
		}
	}

	[Fact]
	public void J14_HotspotRulesFollowCampaignsFusionsAndTheTutorialArrow()
	{
		Game.Ready();
		List<ServiceCampaignData> campaigns = Managers.Mission.CurrentCampaigns;
		List<ServiceFusionData> fusions = Managers.Fusion.getFusionData();
		TutorialArrowPrompt arrow = BaseScene.Arrow();
		TutorialElement pointed = arrow.Origin;
		HomeBaseController home = null;
		try
		{
			home = BaseScene.Build();
			HelicarrierButton[] spots = home.heliButtons;
			arrow.Origin = null;
			Managers.Mission.CurrentCampaigns = Completed(1);
			Managers.Fusion.setFusionData(new List<ServiceFusionData>());
			Game.Frames(35);
			// With only campaign 1 completed and no fusions, Generator, Squads and Store are
			// enabled, and the tooltip of each disabled hotspot is hidden.
			Assert.Equal(new[] { true, true, false, false, true, false, false }, System.Array.ConvertAll(spots, s => s.isEnabled()));
			Assert.Equal(new[] { true, true, false, false, true, false, false }, System.Array.ConvertAll(spots, s => s.getTooltip().gameObject.activeSelf));

			// Panning the base camera takes the tooltips along with their hotspots.
			home.heliCamera.gameObject.AddComponent<CameraDrag>();
			Vector3 before = spots[0].getTooltip().transform.position;
			// Press at x 100, drag to x 300, release: the tooltip ends 30 units below its
			// hotspot's new screen position.
			Input.SetPointer(true, new Vector3(100, 100, 0));
			Game.Frames(1);
			Input.SetPointer(true, new Vector3(300, 100, 0));
			Game.Frames(2);
			Input.SetPointer(false, new Vector3(300, 100, 0));
			Assert.NotEqual(before, spots[0].getTooltip().transform.position);
			Assert.Equal(home.getHeliScreenPosition(HelicarrierButton.HELI_GENERATOR) + new Vector3(0, -30, 0), spots[0].getTooltip().transform.position);

			Managers.Mission.CurrentCampaigns = Completed(1, 2);
			Managers.Fusion.setFusionData(fusions);
			// Campaign 2 and the saved fusions add Research and Armory, and the change shows
			// without waiting frames.
			Assert.Equal(new[] { true, true, true, true, true, false, false }, System.Array.ConvertAll(spots, s => s.isEnabled()));

			arrow.Origin = spots[0].getTooltip().getTutorialElement();
			// Once the arrow points at a tooltip's element, only that hotspot stays enabled. The
			// element id carries the hotspot id: heli.1 for the Generator.
			Assert.Equal(new[] { true, false, false, false, false, false, false }, System.Array.ConvertAll(spots, s => s.isEnabled()));
			Assert.Equal("heli.1", arrow.Origin.ElementID);
		}
		finally
		{
			arrow.Origin = pointed;
			Managers.Mission.CurrentCampaigns = campaigns;
			Managers.Fusion.setFusionData(fusions);
			BaseScene.Close(home);
		}
	}

	[Fact]
	public void J17_TappingTheGeneratorCollectsTheBankThroughTheServer()
	{
		Game.Ready();
		int collected = 0;
		Callback<int> onCollected = amount => collected += amount;
		Messenger<int>.AddListener("COLLECTED_MONEY", onCollected);
		HomeBaseController home = null;
		try
		{
			home = BaseScene.Build();
			// What the server holds: the bank of its last reply and a credit per 3600 / rate s since.
			System.Func<long> bank = () => Managers.Player.taskData.BankAmount + Managers.Upgrade.getBankRate()
				* (System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() - Managers.Player.taskData.LastCollectTime) / 3600;
			// Waits in real time until at least one credit has accrued. With a rate of 120, 30 s
			// give 120 * 30 / 3600 = 1 in long division.
			while (bank() == 0)
				Thread.Sleep(500);
			long banked = bank();
			int gold = Managers.Player.Gold;
			tk2dButton tap = home.heliButtons[0].getTooltip().GetComponent<tk2dButton>();

			Assert.True(tap.Press());
			Game.Until(() => collected > 0);
			// More credits may accrue between reading banked and the server's reply, so collected
			// can exceed it.
			Assert.True(collected >= banked);
			Assert.Equal(gold + collected, Managers.Player.Gold);
			Assert.Equal(0, Managers.Player.taskData.BankAmount);

			// The generator now empty: the server refuses and the game says why.
			Game.Frames(31);
			// After collection the bank starts from 0 at the new collect time, and 31 frames
			// accrue nothing yet.
			Assert.Equal(0, bank());
			Assert.True(tap.Press());
			BaseScene.Says("The generator is empty.");
			Assert.Equal(gold + collected, Managers.Player.Gold);
		}
		finally
		{
			Messenger<int>.RemoveListener("COLLECTED_MONEY", onCollected);
			BaseScene.Close(home);
		}
	}

	[Fact]
	public void J17_BankGrowsByItsRateUpToItsCapacity()
	{
		Game.Ready();
		ServiceUserTaskData tasks = Managers.Player.taskData;
		try
		{
			int rate = Managers.Upgrade.getBankRate(), cap = Managers.Upgrade.getBankCapacity();
			Assert.True(rate > 1 && cap > rate);
			long now = Managers.GameTime.seconds;

			Managers.Player.taskData = new ServiceUserTaskData { BankAmount = 10, LastCollectTime = now - 1800 };
			// Half an hour at the rate adds rate / 2 in integer division. With rate 100 and cap
			// 1000, the amount is 60, the bank is 6% full, and it is full in ceil(3600 * 940 /
			// 100) = 33840 s.
			int amount = 10 + rate / 2;
			Assert.Equal(amount, Managers.Upgrade.getCurrentBankAmount());
			Assert.Equal((float)amount / cap, Managers.Upgrade.getBankPercentFull(), 3);
			Assert.Equal((int)System.Math.Ceiling(3600.0 * (cap - amount) / rate), Managers.Upgrade.getTimeUntilBankIsFull());

			// cap - 1 plus an hour's rate exceeds the cap, so the amount clamps to cap: 100% full,
			// with no time left.
			Managers.Player.taskData = new ServiceUserTaskData { BankAmount = cap - 1, LastCollectTime = now - 3600 };
			Assert.Equal(cap, Managers.Upgrade.getCurrentBankAmount());
			Assert.Equal(1f, Managers.Upgrade.getBankPercentFull());
			Assert.Equal(0, Managers.Upgrade.getTimeUntilBankIsFull());
		}
		finally
		{
			Managers.Player.taskData = tasks;
		}
	}
}
