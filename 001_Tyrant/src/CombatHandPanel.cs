/*
 * Keeps the player's combat hand as a map from card UID (stored as a string key) to card data,
 * shows the cards in a fixed set of thumbnail slots, and slides the panel between an active and an
 * inactive world position. Start builds the dictionary and a LocalTimer that fires once per
 * second, then hides the hand, so cards can only be added after Start has run. Choosing a card,
 * directly or through PlayRandomCard, removes it, hides the panel and broadcasts
 * COMBAT_CARD_SELECTED, which this panel also receives through its own listener. While the hand is
 * open, an optional countdown shows the seconds left and asks for faster polling near the end.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Tyrant.Utils;

public class CombatHandPanel : MonoBehaviour {
    public AudioClip UIButtonTappedSound;
    public AudioClip CardSelectedSound;
    /// <summary>
    /// Countdown length in seconds. OnTimer clamps the shown value to the range 0 to this number.
    /// </summary>
    public int TimeRemainingStartSeconds = 60;

    public UnitInfoThumbnail[] CardSlots;
    public Popup SurrenderConfirmPopup;
    public Transform DeckOrigin;
    public tk2dTextMesh TimeRemainingSlot;
    /// <summary>
    /// When false, ShowHand hides the countdown label and never starts the timer.
    /// </summary>
    public bool ShowTimeRemaining = false;
    public Transform ActivePosition;
    public Transform InactivePosition;
    /// <summary>
    /// Set only by ShowHand and HideHand. ShowHand returns early while it is true, so a second call
    /// does not restart the countdown or the slide.
    /// </summary>
    protected bool IsOpen {
        get;
        private set;
    }

    protected Dictionary<string, ServiceCombatCardMapData> _cards;

    protected LocalTimer _timer;
    /// <summary>
    /// DateTime ticks (100 ns units) taken when the countdown starts. OnTimer measures elapsed
    /// wall-clock time from this value instead of counting timer callbacks.
    /// </summary>
    protected long _timerStartTime;
    protected int _currentTimeRemaining;
    protected bool _skipAnimations = false;
    
    protected Quaternion _startRotation;

    private void Awake() {
    }

    // Use this for initialization
    private void Start() {
        _timer = gameObject.AddComponent<LocalTimer>();
        _timer.Interval = 1f;
        // The timer calls OnTimer by name, once every Interval seconds.
        _timer.NotifyMethod = "OnTimer";

        _cards = new Dictionary<string, ServiceCombatCardMapData>();

        InitCards();

        HideHand();
    }

    private void OnDestroy() {
    }

    protected virtual void OnEnable() {
        Messenger<int,int>.AddListener("COMBAT_CARD_SELECTED", onCombatCardSelected);
    }

    protected virtual void OnDisable() {
        Messenger<int,int>.RemoveListener("COMBAT_CARD_SELECTED", onCombatCardSelected);
    }

    /// <summary>
    /// Picks uniformly among the UIDs in the hand. With an empty hand nothing is played.
    /// </summary>
    public void PlayRandomCard() {
        List<int> cardUids = new List<int>();

        foreach (KeyValuePair<string, ServiceCombatCardMapData> kvp in _cards) {
            // Keys are strings, so each is converted back to the integer UID that OnChooseHandCard
            // expects.
            cardUids.Add(kvp.Key.ToInt());
        }

        if (cardUids.Count == 0) {
            return;
        }

        // The integer overload of Range excludes its upper bound, so the index is always between 0
        // and Count - 1.
        OnChooseHandCard(cardUids[UnityEngine.Random.Range(0, cardUids.Count)]);
    }

    private void InitCards() {
        for (int i = 0; i < CardSlots.Length; i++) {
        }
    }

    private void HideCards() {
        for (int i = 0; i < CardSlots.Length; i++) {
            CardSlots[i].gameObject.SetActive(false);
        }
    }

    private void SetupDestPositions() {
    }

    /// <summary>
    /// Slots are filled in dictionary enumeration order. If the hand holds more cards than there
    /// are CardSlots, the extra cards stay in _cards but are not shown. Every slot is hidden first,
    /// so slots for removed cards disappear.
    /// </summary>
    public void Refresh() {
        HideCards();
        SetupDestPositions();

        int i = 0;
        foreach (KeyValuePair<string, ServiceCombatCardMapData> kvp in _cards) {
            int uid = kvp.Key.ToInt();
            ServiceCombatCardMapData serviceCard = kvp.Value;

            if (i < CardSlots.Length) {
                UnitInfoThumbnail slot = CardSlots[i];
                slot.Refresh(serviceCard);
                slot.gameObject.SetActive(true);
                slot.setTutorialElement("card." + slot.card.CardID, TPromptOrientation.PointingUp);
            }

            i++;
        }
    }

    /// <summary>
    /// Adding an existing UID replaces its data instead of throwing. The slots do not change until
    /// Refresh runs.
    /// </summary>
    public void AddCardToHand(int cardUID, ServiceCombatCardMapData cardData) {
        if (_cards.ContainsKey(cardUID.ToString())) {
            _cards[cardUID.ToString()] = cardData;
        }
        else {
            _cards.Add(cardUID.ToString(), cardData);
        }
    }

    public void RemoveCardFromHand(int cardUID) {
        if (_cards.ContainsKey(cardUID.ToString())) {
            _cards.Remove(cardUID.ToString());
        }

        // Every slot whose UID matches is cleared, even if the card was not in the dictionary.
        foreach (UnitInfoThumbnail uit in CardSlots) {
            if (uit.getUID() == cardUID) {
                uit.Clear();
            }
        }
    }

    public int getNumCards() {
        return _cards.Count;
    }

    public void OnChooseHandCard(int cardUID) {
        RemoveCardFromHand(cardUID);

        HideHand();

        // The field order is sent as -1. This panel's own listener receives the broadcast too and
        // repeats the removal and hide, finding the card already gone.
        Messenger<int,int>.Broadcast("COMBAT_CARD_SELECTED", cardUID, -1);
    }

    public void onCombatCardSelected(int uid, int fieldOrder) {
        RemoveCardFromHand(uid);
        HideHand();
    }

    public virtual void ShowHand() {
        if (IsOpen) {
            return;
        }
        
        IsOpen = true;

        if (ShowTimeRemaining) {
            ResetTimer();
        }
        else {
            TimeRemainingSlot.gameObject.SetActive(false);
        }
        Refresh();

        // Stopping running tweens first keeps an earlier slide from competing with the new one.
        iTween.Stop(gameObject);
        
        iTween.MoveTo(gameObject, iTween.Hash(
            "position", ActivePosition.position,
            "islocal", false,
            "time", 1));

        // The tutorial is told the hand state: "1" here for open, "0" in HideHand.
        Managers.Tutorial.SendEvent("popup", "combatHand", "1");
    }

    public virtual void HideHand() {
        IsOpen = false;

        // _timer is created in Start, and this check covers HideHand being reached before that.
        if (_timer != null) {
            _timer.StopTimer();
        }
        
        iTween.Stop(gameObject);
        
        iTween.MoveTo(gameObject, iTween.Hash(
            "position", InactivePosition.position,
            "islocal", false,
            "time", 1));

        Managers.Tutorial.SendEvent("popup", "combatHand", "0");
    }

    private void ResetTimer() {
        if (TimeRemainingSlot != null) {
            TimeRemainingSlot.text = string.Format("{0}s", TimeRemainingStartSeconds);
            TimeRemainingSlot.color = Color.white;
            TimeRemainingSlot.gameObject.SetActive(true);
        }

        _timerStartTime = DateTime.Now.Ticks;
        _timer.StartTimer();
    }

    private void OnTimer() {

        if (TimeRemainingSlot == null) {
            return;
        }

        // Example with 60 start seconds: after 52.7 s, (int)52.7 gives 52, so 8 seconds remain.
        // Results below 0 are clamped to 0.
        TimeSpan timeSpan = new TimeSpan(DateTime.Now.Ticks - _timerStartTime);
        double secondsPassed = timeSpan.TotalSeconds;

        _currentTimeRemaining = Mathf.Clamp(TimeRemainingStartSeconds - (int)secondsPassed, 0, TimeRemainingStartSeconds);

        TimeRemainingSlot.text = string.Format("{0}s", _currentTimeRemaining);

        // In the last 10 seconds the label is white on even values and red on odd ones (8 white, 7
        // red), so it flashes once per tick.
        if (_currentTimeRemaining <= 10) {
            if (_currentTimeRemaining % 2 == 0) {
                TimeRemainingSlot.color = Color.white;
            }
            else {
                TimeRemainingSlot.color = Color.red;
            }
        }
        else {
            TimeRemainingSlot.color = Color.white;
        }

        // Sent on every tick while 2 or fewer seconds remain, including the tick that reaches 0.
        if (_currentTimeRemaining <= 2) {
            Messenger.Broadcast("COMBAT_ESCALATE_POLLING");
        }

        // Stopping at zero ends the updates, and the label stays at "0s" until ResetTimer runs.
        if (_currentTimeRemaining <= 0) {
            _timer.StopTimer();
        }
    }
}
