using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Drives the battle scene from the server's battle data. Each reply's turns that have not been
/// played yet are played on the field in order: the card played drops into its slot, the mover's
/// units count their delay down, then the attacks land. Then the hand is filled from the
/// reply, or, once the battle is over, the outcome popup opens.
/// </summary>
public class CombatPlayer : MonoBehaviour
{
	// battle_data.outcome, as seen by this player; any other value is a defeat.
	public const int OUTCOME_RUNNING = 0;
	public const int OUTCOME_VICTORY = 1;

	public CombatController controller;
	public CombatHandPanel HandPanel;
	public CombatOutcomePopup OutcomePopup;
	public PlayerInfoPanel PlayerPanel;
	public PlayerInfoPanel EnemyPanel;
	public bool SkipAnimations = false;
	public float DeployTime = 1f;
	public float AttackTime = 0.6f;
	public float RecoilDistance = 2f;
	public string HitMaterial = "unit_hit";

	protected List<ServiceCombatData> _queue = new List<ServiceCombatData>();
	protected bool _startPending;
	protected Dictionary<string, ServiceCombatCardMapData> _cards = new Dictionary<string, ServiceCombatCardMapData>();
	protected Dictionary<int, CombatEntity> _units = new Dictionary<int, CombatEntity>();
	// The card UIDs this player put in the hand panel, and the hand of the latest reply.
	protected List<int> _hand = new List<int>();
	protected List<int> _serverHand;
	protected int _lastTurn;
	protected bool _over;
	protected bool _polling;
	protected bool _restoreHand;
	protected CombatEntity _lastKilled;

	void Awake()
	{
		if (PlayerPanel == null)
		{
			PlayerPanel = gameObject.AddComponent<PlayerInfoPanel>();
		}
		if (EnemyPanel == null)
		{
			EnemyPanel = gameObject.AddComponent<PlayerInfoPanel>();
		}

		// Listening from Awake, as a reply can arrive while the scene is still starting; replies
		// are only queued here and played from Run.
		Messenger<ServiceCombatData>.AddListener("COMBAT_STARTED", onCombatStarted);
		Messenger<ServiceCombatData>.AddListener("COMBAT_UPDATED", onCombatUpdated);
		Messenger<string>.AddListener("COMBAT_ERROR", onCombatError);
		Messenger<int, int>.AddListener("COMBAT_CARD_SELECTED", onCardSelected);
		Messenger.AddListener("COMBAT_ESCALATE_POLLING", onEscalatePolling);
		Messenger.AddListener("COMBAT_SURRENDER_CONFIRMED", onSurrenderConfirmed);
		Messenger.AddListener("COMBAT_SURRENDER_REQUESTED", onSurrenderRequested);
		Messenger.AddListener("BACK_BUTTON_PRESSED", onSurrenderRequested);
		Messenger.AddListener("COMBAT_OUTCOME_CONFIRMED", onOutcomeConfirmed);
	}

	void Start()
	{
		// A battle that started before the scene was up (a resumed one) is taken from the manager.
		if (_queue.Count == 0 && Managers.Combat.isCombatActive() && Managers.Combat.LastCombatData != null)
		{
			onCombatStarted(Managers.Combat.LastCombatData);
		}
		// So is a refused start or resume, which the screen's params carry.
		string refusal;
		if (Managers.ScreenMgr.ScreenParams.TryGetValue("combat_error", out refusal))
		{
			onCombatError(refusal);
		}
		StartCoroutine(Run());
	}

	void OnDestroy()
	{
		Messenger<ServiceCombatData>.RemoveListener("COMBAT_STARTED", onCombatStarted);
		Messenger<ServiceCombatData>.RemoveListener("COMBAT_UPDATED", onCombatUpdated);
		Messenger<string>.RemoveListener("COMBAT_ERROR", onCombatError);
		Messenger<int, int>.RemoveListener("COMBAT_CARD_SELECTED", onCardSelected);
		Messenger.RemoveListener("COMBAT_ESCALATE_POLLING", onEscalatePolling);
		Messenger.RemoveListener("COMBAT_SURRENDER_CONFIRMED", onSurrenderConfirmed);
		Messenger.RemoveListener("COMBAT_SURRENDER_REQUESTED", onSurrenderRequested);
		Messenger.RemoveListener("BACK_BUTTON_PRESSED", onSurrenderRequested);
		Messenger.RemoveListener("COMBAT_OUTCOME_CONFIRMED", onOutcomeConfirmed);

		// The units' objects go with the scene; the entity manager must stop driving them.
		foreach (CombatEntity entity in _units.Values)
		{
			Managers.Entity.removeEntity(entity);
		}
		_units.Clear();
	}

	#region Queries
	public ServiceCombatCardMapData GetCardData(int cardUID)
	{
		ServiceCombatCardMapData card;
		return _cards.TryGetValue(cardUID.ToString(), out card) ? card : null;
	}

	/// <summary>
	/// The unit this one fires at: the living enemy in the same field slot, across the lane. With
	/// none there it fires at the enemy commander, which is no unit, and this returns null.
	/// </summary>
	public CombatEntity getTarget(CombatEntity entity)
	{
		if (entity == null || entity.isDead)
		{
			return null;
		}
		PlayerInfoPanel enemies = entity.isPlayerOwned() ? EnemyPanel : PlayerPanel;
		return enemies.getEntityByIndex(entity.fieldOrder);
	}

	protected PlayerInfoPanel panelOf(CombatEntity entity)
	{
		return entity.isPlayerOwned() ? PlayerPanel : EnemyPanel;
	}

	protected CombatEntity getUnit(int cardUID)
	{
		CombatEntity entity;
		if (_units.TryGetValue(cardUID, out entity) && !entity.isDead)
		{
			return entity;
		}
		return null;
	}
	#endregion

	#region Messages
	protected void onCombatStarted(ServiceCombatData data)
	{
		// Whatever was still queued belongs to the battle before.
		_queue.Clear();
		_queue.Add(data);
		_startPending = true;
	}

	protected void onCombatUpdated(ServiceCombatData data)
	{
		_polling = false;
		// A reply without battle_data carries an empty battle (host id 0) and changes nothing.
		if (data != null && data.HostID > 0)
		{
			_queue.Add(data);
		}
	}

	protected void onCombatError(string message)
	{
		_polling = false;
		if (!string.IsNullOrEmpty(message))
		{
			Managers.ScreenMgr.Say(message);
		}
		// A refused card goes back into the hand.
		_restoreHand = true;
		// With no battle running there is nothing to surrender: the way back leads out.
		if (!Managers.Combat.isCombatActive())
		{
			_over = true;
		}
	}

	protected void onCardSelected(int cardUID, int fieldOrder)
	{
		if (_over)
		{
			return;
		}
		// The hand panel takes the card out itself. -1 lets the server choose the slot.
		_hand.Remove(cardUID);
		Managers.Combat.PlayCard(cardUID, SkipAnimations, fieldOrder);
	}

	protected void onEscalatePolling()
	{
		// The hand's countdown sends this on each of its last ticks; one request at a time.
		if (_polling || _over || !Managers.Combat.isCombatActive())
		{
			return;
		}
		_polling = true;
		Managers.Combat.GetBattleResults();
	}

	protected void onSurrenderConfirmed()
	{
		if (!_over && Managers.Combat.isCombatActive())
		{
			Managers.Combat.ForfeitBattle();
		}
	}

	protected void onSurrenderRequested()
	{
		if (_over)
		{
			onOutcomeConfirmed();
		}
		else if (HandPanel.SurrenderConfirmPopup != null)
		{
			HandPanel.SurrenderConfirmPopup.OpenPopup();
		}
	}

	protected void onOutcomeConfirmed()
	{
		Managers.ScreenMgr.NavigateTo(TScreen.Base);
	}
	#endregion

	#region Playback
	IEnumerator Run()
	{
		// One frame first, so that the hand panel has run its Start.
		yield return 0;

		while (true)
		{
			if (_queue.Count == 0)
			{
				if (_restoreHand)
				{
					_restoreHand = false;
					refreshHand();
				}
				yield return 0;
				continue;
			}

			ServiceCombatData data = _queue[0];
			_queue.RemoveAt(0);

			// A started (or resumed) battle is laid out at once; later replies are animated.
			bool instant = SkipAnimations;
			if (_startPending)
			{
				_startPending = false;
				reset();
				instant = true;
			}
			else if (_over)
			{
				continue;
			}

			takeData(data);
			_lastKilled = null;

			if (data.Turns != null)
			{
				foreach (ServiceCombatTurnData turn in data.Turns)
				{
					if (_startPending)
					{
						break;
					}
					if (turn.Turn <= _lastTurn)
					{
						continue;
					}
					_lastTurn = turn.Turn;

					CombatEntity deployed = turn.CardUID > 0 ? deploy(turn) : null;
					countDown(turn);
					if (deployed != null && !instant)
					{
						yield return new WaitForSeconds(DeployTime);
					}
					foreach (ServiceCombatAttackData attack in turn.Attacks)
					{
						doAttack(attack, instant);
						if (!instant)
						{
							yield return new WaitForSeconds(AttackTime);
						}
					}
					clearDead();
				}
			}

			if (_startPending)
			{
				continue;
			}
			if (data.Outcome != OUTCOME_RUNNING)
			{
				finish(data, instant);
			}
			else
			{
				refreshHand();
			}
		}
	}

	protected void reset()
	{
		foreach (CombatEntity entity in _units.Values)
		{
			entity.onDestroy();
		}
		_units.Clear();
		PlayerPanel.clear();
		EnemyPanel.clear();
		foreach (int uid in _hand)
		{
			HandPanel.RemoveCardFromHand(uid);
		}
		_hand.Clear();
		_cards.Clear();
		_serverHand = null;
		_lastTurn = 0;
		_over = false;
		_polling = false;
		_restoreHand = false;
	}

	protected void takeData(ServiceCombatData data)
	{
		if (data.Cards != null)
		{
			foreach (KeyValuePair<string, ServiceCombatCardMapData> kvp in data.Cards)
			{
				_cards[kvp.Key] = kvp.Value;
			}
		}
		if (data.Hand != null)
		{
			_serverHand = data.Hand;
		}
	}

	// In its turn each of the mover's units, the one just played too, counts its deploy delay down
	// and re-aims.
	protected void countDown(ServiceCombatTurnData turn)
	{
		foreach (CombatEntity entity in new List<CombatEntity>(_units.Values))
		{
			if (!entity.isDead && entity.ownerID == turn.OwnerID)
			{
				entity.decrementTime();
				entity.handleNewTurn();
			}
		}
	}

	protected CombatEntity deploy(ServiceCombatTurnData turn)
	{
		ServiceCombatCardMapData card = GetCardData(turn.CardUID);
		if (card == null || _units.ContainsKey(turn.CardUID) || Managers.Card.GetCardByID(card.CardID) == null)
		{
			Debug.LogWarning("cannot deploy card uid=" + turn.CardUID);
			return null;
		}

		CombatEntity entity = new CombatEntity(turn.OwnerID, turn.CardUID);
		entity.controller = controller;
		_units[turn.CardUID] = entity;
		entity.setInfo(card);
		entity.setFieldOrder(turn.FieldOrder);
		// The slot is taken before FIELD_SLOT_USED goes out, so the field slots see it.
		panelOf(entity).setEntity(turn.FieldOrder, entity);
		entity.setPosition(entity.isPlayerOwned(), turn.FieldOrder);
		entity.setLanePosition(turn.FieldOrder);
		return entity;
	}

	protected void doAttack(ServiceCombatAttackData attack, bool instant)
	{
		CombatEntity source = getUnit(attack.SourceUID);
		CombatEntity target = getUnit(attack.TargetUID);

		if (source != null && !instant)
		{
			controller.highlightActiveUnit(source);
			source.pointTurretAt(target, 0.25f);
			source.doAttackAnimation();
			source.handleRecoil(RecoilDistance, 0.25f, 1);
		}

		if (target != null)
		{
			target.takeDamage(attack.Damage, string.IsNullOrEmpty(attack.Skill) ? null : attack.Skill);
			if (target.isDead)
			{
				_lastKilled = target;
			}
			else if (!instant && attack.Damage > 0)
			{
				target.swapMaterial(HitMaterial, 0.2f);
			}
		}
	}

	// Units killed this turn are taken off the field once the turn's attacks are done.
	protected void clearDead()
	{
		List<int> dead = new List<int>();
		foreach (KeyValuePair<int, CombatEntity> kvp in _units)
		{
			if (kvp.Value.isDead)
			{
				dead.Add(kvp.Key);
			}
		}
		if (dead.Count == 0)
		{
			return;
		}

		// The active reticle must not stay under a unit that is about to be destroyed.
		controller.highlightActiveUnit(null);
		foreach (int uid in dead)
		{
			CombatEntity entity = _units[uid];
			_units.Remove(uid);
			panelOf(entity).removeEntity(entity);
			entity.onDestroy();
		}
	}

	protected void refreshHand()
	{
		if (_over || _serverHand == null)
		{
			return;
		}

		foreach (int uid in _hand)
		{
			if (!_serverHand.Contains(uid))
			{
				HandPanel.RemoveCardFromHand(uid);
			}
		}
		_hand.Clear();
		foreach (int uid in _serverHand)
		{
			ServiceCombatCardMapData card = GetCardData(uid);
			if (card != null)
			{
				HandPanel.AddCardToHand(uid, card);
				_hand.Add(uid);
			}
		}

		if (_hand.Count > 0)
		{
			// ShowHand does nothing on an open hand, so the open hand is refreshed as well.
			HandPanel.ShowHand();
			HandPanel.Refresh();
		}
	}

	protected void finish(ServiceCombatData data, bool instant)
	{
		_over = true;
		HandPanel.HideHand();
		controller.highlightActiveUnit(null);
		Managers.Combat.setCombatActive(false);

		if (_lastKilled != null && !instant)
		{
			controller.EpicDeathScene(_lastKilled, delegate { showOutcome(data); });
		}
		else
		{
			showOutcome(data);
		}
	}

	protected void showOutcome(ServiceCombatData data)
	{
		if (data.Outcome == OUTCOME_VICTORY)
		{
			OutcomePopup.ShowVictory(data.Rewards);
		}
		else
		{
			OutcomePopup.ShowDefeat(data.Rewards, data.Message);
		}
	}
	#endregion
}
