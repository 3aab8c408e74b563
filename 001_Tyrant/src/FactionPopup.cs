/*
 * Faction screen that shows either a join view or a member view, depending on whether the faction
 * manager reports an own faction ID above 0. onShow rebuilds the grid and the detail panel, and
 * also runs whenever FACTION_INFO_UPDATED is broadcast while the popup is enabled. Tapping a grid
 * cell selects that faction and redraws the grid. Joining and leaving go to the faction manager,
 * and leaving first needs confirmation in a dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using Tyrant;
using Tyrant.Data;
using Tyrant.Utils;

public class FactionPopup : Popup {
	public PagedGrid factionGrid;
	public tk2dSprite portrait;
	public tk2dSprite icon;
	public tk2dTextMesh nameLabel;
	public tk2dTextMesh descLabel;
	public tk2dButton joinButton;
	public tk2dTextMesh levelReqLabel;
	public GameObject factionInfoPanel;
	public tk2dTextMesh ratingLabel;
	public tk2dTextMesh numMembersLabel;

	protected ServiceFactionData factionData;

	// Use this for initialization
	void Start () {
		base.Start();
	}

	void OnEnable() {
		// The listener is active only while the popup is enabled; OnDisable must remove the same
		// handler.
		Messenger.AddListener("FACTION_INFO_UPDATED", onFactionsUpdated);
	}

	void OnDisable() {
		Messenger.RemoveListener("FACTION_INFO_UPDATED", onFactionsUpdated);
	}
	
	public void onFactionsUpdated() {
		onShow ();
	}
	
	public override void onShow() {
		updateGrid ();
		
		if (Managers.Faction.getMyFactionID () > 0) {
			updateFaction (Managers.Faction.getFaction(Managers.Faction.getMyFactionID()));
		} else {
			updateFaction ();
		}
	}

	public void updateMyFaction() {
		ServiceFactionInfoData ifd = Managers.Faction.getMyFactionInfo ();
		// The n0 format adds group separators and no decimals, so 12345 shows as "12,345 Members"
		// in cultures that use a comma.
		numMembersLabel.text = ""+ifd.numMembers.ToString ("n0")+" Members";
		ratingLabel.text = ""+ifd.totalRating.ToString ("n0");
		factionInfoPanel.gameObject.SetActive (true);
	}

	public void updateJoinFaction() {
		factionInfoPanel.gameObject.SetActive (false);
		// The level check comes first: below the required level, the join button stays hidden and
		// the requirement is shown instead.
		if (Managers.Faction.levelReq > Managers.Player.Level) {
			levelReqLabel.gameObject.SetActive(true);
			levelReqLabel.text = "Requires Lv. "+ Managers.Faction.levelReq;
			levelReqLabel.Commit();
		} else if (factionData != null) {
			// The join button appears only after a faction has been selected.
			joinButton.gameObject.SetActive(true);	
		}
	}

	public void updateFaction(ServiceFactionData factionData = null) {
		this.factionData = factionData;
		if (factionData == null) {
			Managers.Sprite.SwapSprite (portrait, TSprite.UI, "elia");
			icon.gameObject.SetActive (false);
			nameLabel.text = "Join a Faction!";
			descLabel.text = "Battle with allies and earn exclusive rewards";
		} else {
			Managers.Sprite.SwapSprite (portrait, TSprite.UI, factionData.character);
			Managers.Sprite.SwapSprite (icon, TSprite.UI, factionData.picture);
			icon.gameObject.SetActive (true);

			nameLabel.text = ""+factionData.name;
			descLabel.text = ""+factionData.desc;
		}
		// Both are hidden here and shown again by updateJoinFaction only when they apply.
		joinButton.gameObject.SetActive (false);
		levelReqLabel.gameObject.SetActive(false);
		
		if (Managers.Faction.getMyFactionID () > 0) {
			updateMyFaction();
		} else {
			updateJoinFaction();
		}
	}

	public void updateGrid() {
		if (Managers.Faction.getMyFactionID() == 0) {
			factionGrid.gameObject.SetActive(true);
			List<ServiceFactionData> factions = Managers.Faction.factions;
			factionGrid.RefreshData(DataObject.convertDataList<ServiceFactionData>(factions));
		} else {
			factionGrid.gameObject.SetActive(false);
		}
	}

	public void onFactionTapped(ServiceFactionData factionData) {
		updateFaction (factionData);
		// The grid is redrawn after the selection changes; FactionBox reads getSelectedFaction to
		// choose its highlight.
		updateGrid ();
	}

	public int getSelectedFaction() {
		// 0 means nothing is selected.
		if (factionData == null) { return 0; }
		return factionData.id;
	}

	public void onJoinTapped() {
		Managers.Faction.joinFaction (factionData.id);
	}

	public void onLeaveTapped() {
		// Leaving is handed to onLeave, which is registered as the dialog's confirm callback.
		Managers.ScreenMgr.ConfirmPopup.setConfirmCallback (onLeave);
		Managers.ScreenMgr.ConfirmPopup.openConfirm ("Leave Faction", "Leave your faction and lose all Faction points?");
	}

	public void onLeave() {
	
		Managers.Faction.leaveFaction ();
	}
}
