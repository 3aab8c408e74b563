/*
 * End-of-combat popup. ShowVictory shows the rewards panel and ShowDefeat shows the message panel.
 * Both go through display, which refreshes the rewards when they are present, opens the popup and
 * spawns a copy of the matching effect under effectLocation. The stored battle message supplies
 * the defeat text and, through onTapMessage, decides where the player is sent afterwards.
 * ClosePopup destroys the spawned effect, and the OK button closes the popup before broadcasting
 * COMBAT_OUTCOME_CONFIRMED.
 */
using UnityEngine;

public class CombatOutcomePopup : Popup {
    public RewardDisplay Rewards;
    public GameObject MessagePanel;
    public Transform victoryEffect;
    public Transform defeatEffect;
    public Transform effectLocation;
    public tk2dTextMesh messageLabel;
    public tk2dTextMesh buttonLabel;
    public tk2dTextMesh damageLabel;

    private Transform _effect;
    /// <summary>
    /// Set only by ShowDefeat, and read by updateMessage and onTapMessage.
    /// </summary>
    private ServiceBattleMessage message;

    private void Start() {
        Rewards.init();
    }
    protected override void Awake() {
        Rewards.init();
        base.Awake();
    }

    public void ShowDefeat(ServiceRewardData rewards, ServiceBattleMessage message) {
        // The message has to be stored before updateMessage runs, because updateMessage reads the
        // field. A null message hides the panel that was just activated.
        this.message = message;
        MessagePanel.gameObject.SetActive(true);
        Rewards.gameObject.SetActive(false);
        display(defeatEffect, rewards);
        updateMessage();
        Managers.Audio.PlayDefeatMusic();
        if (rewards != null) {
            // When rewards is null, the damage label keeps whatever text it already had.
            damageLabel.text = "Damage Taken: " + rewards.Damage;
        }
    }

    public void ShowVictory(ServiceRewardData rewards) {
        Rewards.gameObject.SetActive(true);
        MessagePanel.gameObject.SetActive(false);
        display(victoryEffect, rewards);
        Managers.Audio.PlaySound("victory");
        Managers.Audio.PlayVictoryMusic();
        if (rewards != null) {
            damageLabel.text = "Damage Taken: " + rewards.Damage;
        }
    }

    private void updateMessage() {
        if (message == null) {
            MessagePanel.gameObject.SetActive(false);
            return;
        }
        
        messageLabel.text = message.message;
        buttonLabel.text = message.buttonLabel;
    }

    private void display(Transform effect, ServiceRewardData rewards) {
        if (rewards != null) {
            Rewards.Refresh(rewards.Cards, rewards.Gold, rewards.ArenaRating, rewards.TrophyRating, rewards.SP, rewards.Items);
        }
        OpenPopup();
        
        // The spawned copy is kept in _effect so ClosePopup can destroy it. It sits under
        // effectLocation at -40 on local z with unit scale.
        _effect = (Transform) Instantiate(effect);
        _effect.parent = effectLocation;
        _effect.localPosition = new Vector3(0, 0, -40);
        _effect.localScale = Vector3.one;
    }

    public void OKButtonTapped() {
        ClosePopup();
        Messenger.Broadcast("COMBAT_OUTCOME_CONFIRMED");
    }

    public void EditDeckTapped() {
        Managers.Audio.PlaySound(ButtonTappedSound);
        Managers.ScreenMgr.NavigateTo(TScreen.EditDeck);
    }

    public override void ClosePopup() {
        if (_effect) {
            Destroy(_effect.gameObject);
        }
        base.ClosePopup();
    }

    public void onTapMessage() {
        Managers.ScreenMgr.NavigateTo(TScreen.Base);
        // Each known type from 1 to 4 adds one screen parameter after navigation to the base
        // screen is requested. Any other type adds none.
        switch (message.type) {
            case 1:
                Managers.ScreenMgr.ScreenParams.Add("squadbay", "1");
                break;
            case 2:
                Managers.ScreenMgr.ScreenParams.Add("heliupgrade", "" + 2000);
                break;
            case 3:
                Managers.ScreenMgr.ScreenParams.Add("fuse", "1");
                break;
            case 4:
                Managers.ScreenMgr.ScreenParams.Add("store", "1");
                break;
            default:
                break;
        }
    }
}
