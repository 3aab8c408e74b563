/*
 * Drives battles against the server from the Base screen and checks what the CombatScreen shows.
 * Watch records the combat messages, Ready ends any battle left running, Hunt starts one, and Load
 * builds the scene's objects once the game has switched to it. Shown and HandShows compare the
 * field and the hand with the server's battle data. Tests end battles with Forfeit or by playing
 * to an outcome, then call Back so the next test starts on Base. Forfeit must run inside a Watch,
 * because it waits for that watch's next update or error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using _MessengerCallbacks;
using Tyrant.Utils;
using UnityEngine;
using Xunit;

/// <summary>
/// Battles (J21-J26) through the CombatManager and the server stand-in; the CombatScreen scene's
/// objects are built as the scene holds them once the game has loaded that scene.
/// </summary>
public class BattleTests
{
	/// <summary>
	/// The hand-built CombatScreen objects a test drives: eight field slots, four to a row, as
	/// Shown lays them out.
	/// </summary>
	internal class Scene
	{
		public CombatController Controller;
		public CombatPlayer Player;
		public CombatHandPanel Hand;
		public CombatFieldTarget[] Slots = new CombatFieldTarget[8];
		public CombatOutcomePopup Outcome;
		public CombatSurrenderPopup Surrender;
	}

	// Records the battle messages while a test runs.
	internal class Watch : IDisposable
	{
		public List<ServiceCombatData> Started = new List<ServiceCombatData>(), Updated = new List<ServiceCombatData>();
		public List<string> Errors = new List<string>();
		public int Confirmed;
		/// <summary>
		/// The delegates are kept so that Dispose removes the very instances the constructor added.
		/// </summary>
		readonly Callback<ServiceCombatData> started, updated;
		readonly Callback<string> error;
		readonly Callback confirmed;

		public Watch()
		{
			started = Started.Add;
			updated = Updated.Add;
			error = Errors.Add;
			confirmed = () => Confirmed++;
			Messenger<ServiceCombatData>.AddListener("COMBAT_STARTED", started);
			Messenger<ServiceCombatData>.AddListener("COMBAT_UPDATED", updated);
			Messenger<string>.AddListener("COMBAT_ERROR", error);
			Messenger.AddListener("COMBAT_SURRENDER_CONFIRMED", confirmed);
		}

		public ServiceCombatData Last
		{
			// Returns the latest update, or the latest start before any update. With neither
			// recorded, the index is -1 and the list throws.
			get { return Updated.Count > 0 ? Updated[Updated.Count - 1] : Started[Started.Count - 1]; }
		}

		public void Dispose()
		{
			Messenger<ServiceCombatData>.RemoveListener("COMBAT_STARTED", started);
			Messenger<ServiceCombatData>.RemoveListener("COMBAT_UPDATED", updated);
			Messenger<string>.RemoveListener("COMBAT_ERROR", error);
			Messenger.RemoveListener("COMBAT_SURRENDER_CONFIRMED", confirmed);
		}
	}

	static bool _assets;

	// Ready on Base, with the art the battle code loads from Resources: music and the health bar.
	internal static void Ready()
	{
		Game.Ready();
		// A battle an earlier test left running would keep the server from starting another.
		if (Managers.Combat.isCombatActive())
			using (Watch w = new Watch())
				Forfeit(w);
		// Resources are registered once per run, while the leftover-battle check above runs every
		// time.
		if (_assets)
			return;
		_assets = true;
		foreach (string clip in new[] { "combat_theme", "boss_theme" })
			EngineHost.RegisterResource("Audio/Music/" + clip, Resources.Load("Clips/" + clip, typeof(AudioClip)));
		// The health bar resource is a blank object carrying a CombatInfoTooltip.
		EngineHost.RegisterResource("UI/Health Bar Mini", Host.Blank<CombatInfoTooltip>("Health Bar Mini", null).gameObject);
	}

	internal static void Hunt(string rival)
	{
		// An empty timestamp makes StartHunting send startHunting; a non-empty one sends
		// startRevenge, as the hunting test checks.
		Managers.Combat.timestamp = string.Empty;
		Managers.Combat.StartHunting(rival);
	}

	static bool Playing(string clip)
	{
		// The clip may be on either of the two music sources.
		foreach (AudioSource s in new[] { Managers.Audio.musicSource, Managers.Audio.musicSource2 })
			if (s.isPlaying && s.clip.name == clip)
				return true;
		return false;
	}

	static void Back()
	{
		// Navigates only when the game is not already on Base.
		if (Managers.ScreenMgr.CurrentScreen != TScreen.Base)
			Managers.ScreenMgr.NavigateTo(TScreen.Base);
		// An achievement completed by a victory holds the navigation until its popup is claimed.
		if (Managers.Achievement.HasCompleted)
			((Component)UnityEngine.Object.FindObjectOfType(typeof(AchievementPopup))).GetComponentsInChildren<tk2dButton>()[0].Press();
		Game.Until(Game.OnBase);
	}

	static string Sent(Action call)
	{
		// Redirects Console output for the call and one frame, so the request's log lines can be
		// searched. Console.Out is restored in finally, even when the call throws.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			call();
			Game.Frames(1);
		}
		finally
		{
			Console.SetOut(console);
		}
		return log.ToString();
	}

	// Ends the running battle (if the server still has it) as the combat player would; with no
	// turn played there is no damage.
	static void Forfeit(Watch w)
	{
		// Counts updates and errors so far, and the wait ends on the next of either, since a
		// battle the server no longer has is answered with an error. The active flag is then
		// cleared locally.
		int n = w.Updated.Count + w.Errors.Count;
		Managers.Combat.ForfeitBattle();
		Game.Until(() => w.Updated.Count + w.Errors.Count > n);
		Managers.Combat.setCombatActive(false);
	}

	// The CombatScreen scene, built switched off and then switched on, as a loaded scene starts.
	internal static Scene Load()
	{
		// Waits until the game has both switched to Combat and loaded the CombatScreen level.
		Game.Until(() => Managers.ScreenMgr.CurrentScreen == TScreen.Combat && Application.loadedLevelName == "CombatScreen");
		GameObject root = Host.Named("CombatScreen", null);
		// Inactive while being built, so CombatController and CombatPlayer start only at
		// SetActive(true) at the end, with every field set.
		root.SetActive(false);
		Scene s = new Scene();
		CombatController c = s.Controller = Host.Named("CombatController", root).AddComponent<CombatController>();
		c.battleCameraManager = Host.Named("BattleRig", root).AddComponent<BattleCamera>();
		c.battleCamera = c.battleCameraManager.camera = Host.Named("BattleCamera", c.battleCameraManager.gameObject).AddComponent<Camera>();
		c.reticle = Host.Named("Reticle", root);
		c.activeReticle = Host.Named("ActiveReticle", root);
		c.slotSelection = Host.Named("SlotSelection", root);
		c.battleParent = Host.Named("Battle", root).transform;
		c.floatTextTemplate = Host.Blank<CombatFloatText>("FloatText", root);
		c.detailPanel = Host.Blank<UnitInfoThumbnail>("DetailPanel", root);
		c.infoPopup = Host.Blank<UnitInfoPopup>("UnitInfoPopup", root);
		c.targetPointer = Host.Blank<LanePointer>("TargetPointer", root);
		foreach (string path in new[] { "PlayerPath", "EnemyPath" })
		{
			NavigationPath nav = Host.Blank<NavigationPath>(path, root);
			// The private Points list and the controller's private PlayerPath and EnemyPath fields
			// are set by name, so each path starts with no points.
			typeof(NavigationPath).GetField("Points", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(nav, new List<NavigationPoint>());
			typeof(CombatController).GetField(path, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(c, nav);
		}
		CombatHandPanel hand = s.Hand = Host.Blank<CombatHandPanel>("CombatHandPanel", root);
		hand.SurrenderConfirmPopup = s.Surrender = Host.Blank<CombatSurrenderPopup>("CombatSurrenderPopup", root);
		hand.CardSlots = new UnitInfoThumbnail[3];
		for (int i = 0; i < hand.CardSlots.Length; i++)
			hand.CardSlots[i] = Host.Blank<UnitInfoThumbnail>("Card" + i, hand.gameObject);
		CombatOutcomePopup o = s.Outcome = Host.Blank<CombatOutcomePopup>("CombatOutcomePopup", root);
		// The blank popup's own RewardDisplay is switched off and replaced, and its grid gets an
		// inactive item cell as template.
		o.Rewards.gameObject.SetActive(false);
		o.Rewards = Host.Blank<RewardDisplay>("Rewards", o.gameObject);
		o.Rewards.itemGrid.Template = Host.Blank<EquipmentBox>("ItemCell", root);
		o.Rewards.itemGrid.Template.gameObject.SetActive(false);
		CombatPlayer p = s.Player = c.player = Host.Named("CombatPlayer", root).AddComponent<CombatPlayer>();
		p.controller = c;
		p.HandPanel = hand;
		p.OutcomePopup = o;
		for (int i = 0; i < s.Slots.Length; i++)
		{
			GameObject slot = Host.Named("FieldSlot" + i, root);
			// Each slot has a collider, its field order 0 to 7, and the controller's object as
			// target.
			slot.AddComponent<BoxCollider>();
			s.Slots[i] = slot.AddComponent<CombatFieldTarget>();
			s.Slots[i].fieldOrder = i;
			s.Slots[i].target = c.gameObject;
		}
		root.SetActive(true);
		return s;
	}

	static CombatEntity Unit(Scene s, int uid)
	{
		// Searches indices 0 to 7 of the player's panel, then the enemy's, for the card UID;
		// returns null when no unit has it.
		foreach (PlayerInfoPanel panel in new[] { s.Player.PlayerPanel, s.Player.EnemyPanel })
			for (int i = 0; i < s.Slots.Length; i++)
			{
				CombatEntity e = panel.getEntityByIndex(i);
				if (e != null && e.cardData.CardUID == uid)
					return e;
			}
		return null;
	}

	// The field as the battle data has it: every living unit in its slot with its health, on its
	// side's drop point (4 slots a row), and no destroyed one.
	static bool Shown(Scene s, ServiceCombatData d)
	{
		foreach (ServiceCombatCardMapData card in d.Cards.Values)
		{
			// A card with a negative FieldOrder is not on the field and is skipped.
			if (card.FieldOrder < 0)
				continue;
			bool mine = card.OwnerID == Managers.Authentication.UserID;
			CombatEntity e = (mine ? s.Player.PlayerPanel : s.Player.EnemyPanel).getEntityByIndex(card.FieldOrder);
			bool here = e != null && e.cardData.CardUID == card.CardUID;
			// A destroyed card fails the check if its unit is still in the slot. A living card
			// fails if its unit is absent, or if its health or max health differs.
			if (card.CurrentHealth <= 0 ? here : !here || e.getHealth() != card.CurrentHealth || e.getMaxHealth() != card.Health)
				return false;
			// Rows hold four slots: x is 100 + (FieldOrder / 4) * 150, negated on the player's
			// side, and z is 220 - (FieldOrder % 4) * 130. For the player's FieldOrder 5, x = -250
			// and z = 90.
			Vector3 drop = new Vector3((100 + card.FieldOrder / 4 * 150) * (mine ? -1 : 1), 0, 220 - card.FieldOrder % 4 * 130);
			if (here && (e.getTransform().localPosition - drop).magnitude > 0.01f)
				return false;
		}
		return true;
	}

	// The hand shows the server's hand, in its order.
	internal static bool HandShows(Scene s, ServiceCombatData d)
	{
		List<int> shown = new List<int>();
		foreach (UnitInfoThumbnail t in s.Hand.CardSlots)
			if (t.gameObject.activeSelf)
				shown.Add(t.getUID());
		// Only active thumbnails count. Their UIDs, joined in order, must equal the server's hand,
		// and the panel's card count must match its length.
		return string.Join(",", shown) == string.Join(",", d.Hand) && s.Hand.getNumCards() == d.Hand.Count;
	}

	[Fact]
	public void MissionStartsTheCurrentCampaignWithItsMusicOrFails()
	{
		Ready();
		List<ServiceCampaignData> campaigns = null;
		int[] progress = null;
		using (Watch w = new Watch())
		{
			try
			{
				ServiceCampaignData current = Managers.Mission.getCampaign(Managers.Mission.getCurrentCampaign());
				// The current campaign must not be a boss one, so combat_theme is expected first.
				Assert.NotEqual(2, current.MissionType);
				Managers.Combat.StartMission();
				Game.Until(() => w.Started.Count > 0 && Managers.ScreenMgr.CurrentScreen == TScreen.Combat);
				Assert.Equal("CombatScreen", Application.loadedLevelName);
				Assert.True(Playing("combat_theme") && !Playing("boss_theme"));
				ServiceCombatData battle = Assert.Single(w.Started);
				Assert.Empty(w.Errors);
				// A campaign battle names its defender campaign_ plus the campaign id, and the
				// manager keeps the battle's host and battle ids.
				Assert.Equal("campaign_" + current.CampaignID, battle.DefenderID);
				Assert.True(battle.HostID > 0 && battle.BattleID > 0);
				Assert.Equal(battle.HostID, Managers.Combat.HostID);
				Assert.Equal(battle.BattleID, Managers.Combat.BattleID);
				Assert.True(Managers.Combat.isCombatActive());
				Forfeit(w);
				Back();

				// With the earlier campaigns done a boss campaign (MissionType 2) is current: boss
				// music; the server has not unlocked it, so COMBAT_ERROR with its message.
				campaigns = Managers.Mission.CurrentCampaigns;
				// Progress values are saved before every campaign is marked complete and a boss
				// campaign with id 3 is appended. The finally block restores them and drops the
				// appended entries.
				progress = campaigns.ConvertAll(c => c.Progress).ToArray();
				foreach (ServiceCampaignData c in campaigns)
					c.Progress = c.MaxProgress;
				campaigns.Add(new ServiceCampaignData { CampaignID = 3, LocationID = 2, MissionType = 2, MapBG = "canyon", MaxProgress = 1 });
				Assert.Equal(2, Managers.Mission.getCampaign(Managers.Mission.getCurrentCampaign()).MissionType);
				Managers.Combat.StartMission();
				Game.Until(() => w.Errors.Count > 0 && Managers.ScreenMgr.CurrentScreen == TScreen.Combat);
				Assert.True(Playing("boss_theme"));
				Assert.Equal("That mission is not available.", Assert.Single(w.Errors));
				// The refused start still reaches the Combat screen with boss music, but it
				// records no second start and leaves combat inactive.
				Assert.Single(w.Started);
				Assert.False(Managers.Combat.isCombatActive());
			}
			finally
			{
				// progress stays null if the test failed before changing anything, and then
				// nothing is restored.
				for (int i = 0; progress != null && i < progress.Length; i++)
					campaigns[i].Progress = progress[i];
				if (progress != null)
					campaigns.RemoveRange(progress.Length, campaigns.Count - progress.Length);
			}
		}
		Back();
	}

	[Fact]
	public void HuntingWithoutTimestampAndRevengeWithOneStartThroughTheServer()
	{
		Ready();
		string timestamp = Managers.Combat.timestamp;
		using (Watch w = new Watch())
		{
			try
			{
				Managers.Combat.timestamp = string.Empty;
				// Sent catches the request's log line, so the branch StartHunting takes is seen
				// directly.
				Assert.Contains("Service: startHunting", Sent(() => Managers.Combat.StartHunting("1000001")));
				Game.Until(() => w.Started.Count == 1 && Managers.ScreenMgr.CurrentScreen == TScreen.Combat);
				Assert.Equal("1000001", w.Started[0].DefenderID);
				Assert.Equal("1000001", Managers.Combat.targetID);
				Assert.True(Playing("combat_theme"));
				Forfeit(w);
				Back();

				Managers.Combat.timestamp = "1700000000";
				Assert.Contains("Service: startRevenge", Sent(() => Managers.Combat.StartHunting("1000002")));
				Game.Until(() => w.Started.Count == 2 && Managers.ScreenMgr.CurrentScreen == TScreen.Combat);
				Assert.Equal("1000002", w.Started[1].DefenderID);
				Assert.Equal(w.Started[1].BattleID, Managers.Combat.BattleID);
				Forfeit(w);
				Back();

				// A rival the server does not know: COMBAT_ERROR, no battle.
				Managers.Combat.timestamp = string.Empty;
				Managers.Combat.StartHunting("999");
				Game.Until(() => w.Errors.Count == 1 && Managers.ScreenMgr.CurrentScreen == TScreen.Combat);
				Assert.Equal("That player was not found.", w.Errors[0]);
				Assert.Equal(2, w.Started.Count);
				Assert.False(Managers.Combat.isCombatActive());
			}
			finally
			{
				Managers.Combat.timestamp = timestamp;
			}
		}
		Back();
	}

	[Fact]
	public void ResumeFetchesTheStoredBattleAndLaysItOut()
	{
		Ready();
		using (Watch w = new Watch())
		{
			Hunt("1000001");
			Scene s = Load();
			Game.Until(() => w.Started.Count == 1 && HandShows(s, w.Started[0]));
			// The UID of the first hand card, looked for again on the field after the resume.
			int played = s.Hand.CardSlots[0].getUID();
			s.Hand.OnChooseHandCard(played);
			Game.Until(() => w.Updated.Count == 1 && Shown(s, w.Last) && HandShows(s, w.Last));
			Back();

			Managers.Combat.ResumeCombat();
			Assert.Equal(TCombatType.Resume, Managers.Combat.CombatType);
			s = Load();
			// The resume arrives as a second COMBAT_STARTED with the same battle and host ids, and
			// the played unit is on the field again.
			Game.Until(() => w.Started.Count == 2 && Unit(s, played) != null && HandShows(s, w.Last));
			Assert.Equal(w.Started[0].BattleID, w.Started[1].BattleID);
			Assert.Equal(w.Started[0].HostID, w.Started[1].HostID);
			Assert.True(Shown(s, w.Last));
			Forfeit(w);
			Back();

			// Nothing stored any more: the server finds no battle.
			Managers.Combat.ResumeCombat();
			Game.Until(() => w.Errors.Count == 1 && Managers.ScreenMgr.CurrentScreen == TScreen.Combat);
			Assert.Equal(2, w.Started.Count);
			Assert.False(Managers.Combat.isCombatActive());
		}
		Back();
	}

	[Fact]
	public void ARefusedStartOrResumeIsSaidOnTheBattleScreenThatLeadsBack()
	{
		Ready();
		using (Watch w = new Watch())
			foreach (string refusal in new[] { "That player was not found.", "That battle was not found." })
			{
				// The first pass hunts an unknown rival. Once that refusal is recorded, the second
				// pass resumes, and with no stored battle the server refuses again.
				if (w.Errors.Count == 0)
					Hunt("999");
				else
					Managers.Combat.ResumeCombat();
				// The refusal comes before the battle scene is built.
				Game.Until(() => w.Errors.Contains(refusal));
				Load();
				DialogPopup said = Managers.ScreenMgr.DialogPopup;
				Game.Until(() => said.isOpen());
				Assert.Equal(refusal, said.messageLabel.text);
				// Tapping on closes the dialog; NavigateBack then leads from the battle screen to
				// Base.
				said.onTapNext();
				Managers.ScreenMgr.NavigateBack();
				Game.Until(Game.OnBase);
			}
	}

	[Fact]
	public void BattlePlaysTheServersTurnsOnTheFieldToItsOutcome()
	{
		Ready();
		int gold = Managers.Player.Gold;
		using (Watch w = new Watch())
		{
			Hunt("1000001");
			Scene s = Load();
			Game.Until(() => w.Started.Count == 1 && HandShows(s, w.Started[0]));
			// At least two cards are needed: one played by tap and one dragged.
			Assert.True(w.Started[0].Hand.Count > 1);

			// A card chosen by tap goes to the slot the server picks.
			int first = s.Hand.CardSlots[0].getUID();
			s.Hand.OnChooseHandCard(first);
			Game.Until(() => w.Updated.Count == 1 && Shown(s, w.Last) && HandShows(s, w.Last));
			CombatEntity mine = Unit(s, first);
			Assert.True(mine.isPlayerOwned());
			// The drop target of the occupied slot is hidden.
			Assert.False(s.Slots[mine.fieldOrder].gameObject.activeSelf);

			// Tapping the unit shows its details, the enemy across its lane as target, the reticle.
			CombatEntity foe = s.Player.EnemyPanel.getEntityByIndex(mine.fieldOrder);
			Assert.NotNull(foe);
			Camera cam = s.Controller.battleCamera;
			// With the camera 500 units straight above the unit, the tap selects it. Once the
			// camera has moved away, the same tap deselects.
			cam.transform.position = mine.getPosition() + new Vector3(0, 500, 0);
			cam.transform.rotation = Quaternion.LookRotation(new Vector3(0, -1, 0));
			FingerGestures.RaiseFingerTap(0, new Vector2(480, 320));
			Game.Frames(1);
			Assert.True(s.Controller.detailPanel.gameObject.activeSelf);
			Assert.Same(s.Player.GetCardData(first), s.Controller.detailPanel.card);
			Assert.Equal(mine.getHealth() + "/" + mine.getMaxHealth(), s.Controller.detailPanel.healthLabel.text);
			Assert.Same(foe, s.Controller.getHighlightedTarget());
			Assert.True(s.Controller.targetPointer.gameObject.activeSelf);
			Assert.Same(mine.getTransform(), s.Controller.reticle.transform.parent);
			cam.transform.position = new Vector3(0, 500, -2000);
			FingerGestures.RaiseFingerTap(0, new Vector2(480, 320));
			Game.Frames(1);
			Assert.False(s.Controller.detailPanel.gameObject.activeSelf);
			Assert.False(s.Controller.reticle.activeSelf);

			// A card dragged onto a free field slot goes to that slot.
			int second = s.Hand.CardSlots[0].getUID();
			// activate with a hand thumbnail acts as a drop onto slot 5.
			s.Slots[5].activate(s.Hand.CardSlots[0]);
			Game.Until(() => w.Updated.Count == 2 && Shown(s, w.Last) && (w.Last.Outcome != 0 || HandShows(s, w.Last)));
			Assert.Equal(5, Unit(s, second).fieldOrder);
			Assert.False(s.Slots[5].gameObject.activeSelf);
			Assert.True(s.Slots[3].gameObject.activeSelf);

			// The hand's countdown asks for the results, one request at a time.
			if (w.Last.Outcome == 0)
			{
				// Three broadcasts in a row yield exactly one more update, and ten more frames add
				// none.
				for (int i = 0; i < 3; i++)
					Messenger.Broadcast("COMBAT_ESCALATE_POLLING");
				Game.Until(() => w.Updated.Count == 3);
				Game.Frames(10);
				Assert.Equal(3, w.Updated.Count);
			}

			while (w.Last.Outcome == 0)
			{
				int n = w.Updated.Count;
				s.Hand.OnChooseHandCard(s.Hand.CardSlots[0].getUID());
				// Each turn plays the first hand card and waits for an update the field shows. The
				// hand must match too, unless the battle is over.
				Game.Until(() => w.Updated.Count > n && Shown(s, w.Last) && (w.Last.Outcome != 0 || HandShows(s, w.Last)), 120);
			}
			ServiceCombatData end = w.Last;
			Game.Until(() => s.Outcome.isOpen(), 60);
			Assert.True(Shown(s, end));
			// The destroyed units' objects leave the field some seconds later; the terrain and the living stay.
			Game.Frames(100);
			int objects = 0;
			foreach (Transform t in s.Controller.battleParent)
				objects++;
			// One child of battleParent is the terrain; the others are the units on the field with
			// health left.
			Assert.Equal(1 + new List<ServiceCombatCardMapData>(end.Cards.Values).FindAll(c => c.FieldOrder >= 0 && c.CurrentHealth > 0).Count, objects);
			Assert.Empty(w.Errors);
			Assert.False(Managers.Combat.isCombatActive());
			Assert.Equal(gold + end.Rewards.Gold, Managers.Player.Gold);
			Assert.Equal("Damage Taken: " + end.Rewards.Damage, s.Outcome.damageLabel.text);
			// Outcome 1 hides the message panel and shows the gold reward. Any other outcome shows
			// the server's message.
			Assert.Equal(end.Outcome != 1, s.Outcome.MessagePanel.activeSelf);
			if (end.Outcome == 1)
				Assert.Equal("+" + end.Rewards.Gold, s.Outcome.Rewards.GoldTextSlot.label.text);
			else
				Assert.Equal(end.Message.message, s.Outcome.messageLabel.text);

			s.Outcome.OKButtonTapped();
			Back();
			// The damage taken puts the squad under repair; it is rushed so that the squad can fight on.
			ServiceDeckData deck = Managers.Deck.GetDeckByID(Managers.Deck.CurrentDeckID);
			if (end.Rewards.Damage > 0)
			{
				long repaired = deck.RepairEndTime;
				Managers.Deck.rushRepairs(deck.DeckID);
				// Waits until the deck's repair end time drops below the value read before the
				// rush.
				Game.Until(() => Managers.Deck.GetDeckByID(deck.DeckID).RepairEndTime < repaired);
			}
		}
	}

	[Fact]
	public void SurrenderConfirmsOnceForfeitsAndShowsTheDefeat()
	{
		Ready();
		using (Watch w = new Watch())
		{
			Hunt("1000001");
			Scene s = Load();
			Game.Until(() => w.Started.Count == 1 && HandShows(s, w.Started[0]));

			Messenger.Broadcast("COMBAT_SURRENDER_REQUESTED");
			Assert.True(s.Surrender.isOpen());
			// Cancel closes the popup with no confirmation and no server update.
			s.Surrender.CancelButtonTapped();
			Game.Frames(10);
			Assert.False(s.Surrender.isOpen());
			Assert.Equal(0, w.Confirmed);
			Assert.Empty(w.Updated);

			Messenger.Broadcast("COMBAT_SURRENDER_REQUESTED");
			s.Surrender.OKButtonTapped();
			// OK closes the popup at once. The forfeit then brings exactly one confirmation and
			// one update, with outcome 2 and no rewards shown.
			Assert.False(s.Surrender.isOpen());
			Game.Until(() => s.Outcome.isOpen());
			Game.Frames(10);
			Assert.Equal(1, w.Confirmed);
			ServiceCombatData end = Assert.Single(w.Updated);
			Assert.Equal(2, end.Outcome);
			Assert.False(Managers.Combat.isCombatActive());
			Assert.True(s.Outcome.MessagePanel.activeSelf);
			Assert.False(s.Outcome.Rewards.gameObject.activeSelf);
			Assert.Equal(end.Message.message, s.Outcome.messageLabel.text);
			Assert.Equal(end.Message.buttonLabel, s.Outcome.buttonLabel.text);

			// OK confirms the outcome, and the game goes back to Base.
			s.Outcome.OKButtonTapped();
			Assert.False(s.Outcome.isOpen());
			Game.Until(Game.OnBase);
		}
	}

	[Fact]
	public void OutcomeShowsTheRewardsOrTheMessageAndLeadsOn()
	{
		Ready();
		// No battle is started here; the outcome popup is driven directly with rewards the test
		// builds.
		Managers.ScreenMgr.NavigateTo(TScreen.Combat);
		Scene s = Load();
		ServiceRewardData rewards = new ServiceRewardData { Gold = 320, SP = 15, Damage = 7 };
		rewards.Items.Add(new ServiceItemData { itemID = 1, quantity = 2 });
		s.Outcome.ShowVictory(rewards);
		Game.Frames(2);
		RewardDisplay r = s.Outcome.Rewards;
		Assert.True(s.Outcome.isOpen() && r.gameObject.activeSelf);
		Assert.False(s.Outcome.MessagePanel.activeSelf);
		Assert.Equal("+320", r.GoldTextSlot.label.text);
		Assert.Equal("+15", r.SPTextSlot.label.text);
		Assert.True(r.GoldTextSlot.gameObject.activeSelf && r.SPTextSlot.gameObject.activeSelf && r.itemGrid.gameObject.activeSelf);
		Assert.Equal("x2", Assert.Single(r.itemGrid.GetComponentsInChildren<EquipmentBox>()).countLabel.text);
		Assert.Equal("Level " + Managers.Player.Level, r.LevelLabel.text);
		// The level bar shows the XP gained since the level's base over the XP the level needs.
		Assert.Equal((Managers.Player.XP - Managers.Player.BaseXP) + " / " + (Managers.Player.NextXP - Managers.Player.BaseXP), r.LevelBar.Label.text);
		Assert.Equal("Damage Taken: 7", s.Outcome.damageLabel.text);
		s.Outcome.ShowVictory(new ServiceRewardData());
		// Empty rewards hide the gold, SP and item rows.
		Assert.False(r.GoldTextSlot.gameObject.activeSelf || r.SPTextSlot.gameObject.activeSelf || r.itemGrid.gameObject.activeSelf);
		s.Outcome.OKButtonTapped();
		Game.Until(Game.OnBase);

		// The defeat's message leads to Base with its hint; Edit Deck leads to the squad editor.
		Managers.ScreenMgr.NavigateTo(TScreen.Combat);
		s = Load();
		s.Outcome.ShowDefeat(null, new ServiceBattleMessage { message = "Fuse your units.", buttonLabel = "Fusion", type = 3 });
		Assert.True(s.Outcome.MessagePanel.activeSelf);
		Assert.False(s.Outcome.Rewards.gameObject.activeSelf);
		Assert.Equal("Fuse your units.", s.Outcome.messageLabel.text);
		Assert.Equal("Fusion", s.Outcome.buttonLabel.text);
		s.Outcome.onTapMessage();
		Game.Until(Game.OnBase);
		// A message of type 3 leads to Base with the fuse parameter set to 1.
		Assert.Equal("1", Managers.ScreenMgr.ScreenParams["fuse"]);

		Managers.ScreenMgr.NavigateTo(TScreen.Combat);
		s = Load();
		s.Outcome.ShowDefeat(null, new ServiceBattleMessage { message = "Change your squad.", type = 1 });
		// Edit Deck opens EditDeck inside the HomeScreen level, with edit set to 1.
		s.Outcome.EditDeckTapped();
		Game.Until(() => Managers.ScreenMgr.CurrentScreen == TScreen.EditDeck && Application.loadedLevelName == "HomeScreen");
		Assert.Equal("1", Managers.ScreenMgr.ScreenParams["edit"]);
		Back();
	}
}
