/*
 * Builds the faction popup by hand, then joins and leaves a faction through the server. Along the
 * way it checks the popup's level gate, member view, refusal dialog and leave confirmation. The
 * test changes the faction manager's level requirement and restores it in finally, so later tests
 * see it unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FactionTests
{
	// The faction popup as its prefab holds it: a grid of FactionBoxes and a join button wired to the popup.
	static FactionPopup Build()
	{
		FactionPopup popup = Host.Blank<FactionPopup>("FactionPopup", null);
		FactionBox box = Host.Blank<FactionBox>("FactionBox", popup.gameObject);
		box.gameObject.AddComponent<tk2dSlicedSprite>();
		box.factionPopup = popup;
		box.gameObject.SetActive(false);
		popup.factionGrid.Template = box;
		popup.factionGrid.Columns = 4;
		// Press on the join button sends onJoinTapped to the popup, which is how the test triggers
		// the join.
		popup.joinButton.targetObject = popup.gameObject;
		popup.joinButton.messageName = "onJoinTapped";
		return popup;
	}

	static List<FactionBox> Boxes(FactionPopup popup)
	{
		List<FactionBox> boxes = new List<FactionBox>();
		foreach (FactionBox b in popup.factionGrid.GetComponentsInChildren<FactionBox>())
			boxes.Add(b);
		return boxes;
	}

	[Fact]
	public void JoinNeedsTheLevelAndGoesThroughTheServerAndLeaveToo()
	{
		Game.Ready();
		// The player must start with no faction, shown as ID 0.
		Assert.Equal(0, Managers.Faction.getMyFactionID());
		FactionPopup popup = Build();
		int levelReq = Managers.Faction.levelReq;
		try
		{
			popup.OpenPopup();
			Game.Frames(2);
			List<FactionBox> boxes = Boxes(popup);
			Assert.Equal(Managers.Faction.factions.Count, boxes.Count);
			Assert.Equal(new[] { "Iron Legion", "Sky Wardens" }, boxes.ConvertAll(b => b.nameLabel.text).ToArray());
			Assert.Equal("faction_sky", boxes[1].image.spriteName);
			Assert.Equal("Join a Faction!", popup.nameLabel.text);
			Assert.Equal("elia", popup.portrait.spriteName);

			// Below the level requirement a tapped faction shows the requirement, not the button.
			Managers.Faction.setConfig(Managers.Player.Level + 1);
			boxes[1].onTapped();
			Game.Frames(2);
			Assert.Equal("Sky Wardens", popup.nameLabel.text);
			Assert.Equal("generic_button_amber", boxes[1].GetComponent<tk2dSlicedSprite>().spriteName);
			Assert.Equal("generic_button_grey", boxes[0].GetComponent<tk2dSlicedSprite>().spriteName);
			Assert.True(popup.levelReqLabel.gameObject.activeSelf);
			Assert.Equal("Requires Lv. " + (Managers.Player.Level + 1), popup.levelReqLabel.text);
			Assert.False(popup.joinButton.gameObject.activeSelf);
			// Press must report failure while the button is hidden.
			Assert.False(popup.joinButton.Press());

			Managers.Faction.setConfig(levelReq);
			boxes[1].onTapped();
			Assert.False(popup.levelReqLabel.gameObject.activeSelf);
			// Back at the real requirement the button can be pressed. Sky Wardens, the second box,
			// must become faction ID 2 once the change comes through.
			Assert.True(popup.joinButton.Press());
			Game.Until(() => Managers.Faction.getMyFactionID() == 2);
			// FACTION_INFO_UPDATED redraws the popup for the member: own faction, members, no grid.
			Assert.Equal("Sky Wardens", popup.nameLabel.text);
			Assert.Equal("vex", popup.portrait.spriteName);
			Assert.Equal("38 Members", popup.numMembersLabel.text);
			Assert.True(popup.factionInfoPanel.activeSelf);
			Assert.False(popup.factionGrid.gameObject.activeSelf);

			// The server refuses a second join; its reason is said.
			popup.onJoinTapped();
			Game.Until(() => Managers.ScreenMgr.DialogPopup.isOpen());
			Assert.Equal("Leave your faction first.", Managers.ScreenMgr.DialogPopup.messageLabel.text);
			Managers.ScreenMgr.DialogPopup.ClosePopup();

			// Leaving asks first; only a yes reaches the server.
			popup.onLeaveTapped();
			ConfirmPopup confirm = Managers.ScreenMgr.ConfirmPopup;
			Assert.True(confirm.isShowing());
			Assert.Equal("Leave Faction", confirm.titleLabel.text);
			// A no must leave the membership unchanged after 10 frames; only the yes that follows
			// leads to ID 0.
			confirm.onNoTapped();
			Game.Frames(10);
			Assert.Equal(2, Managers.Faction.getMyFactionID());
			popup.onLeaveTapped();
			confirm.onYesTapped();
			Game.Until(() => Managers.Faction.getMyFactionID() == 0);
			Game.Frames(2);
			Assert.Equal("Join a Faction!", popup.nameLabel.text);
			Assert.True(popup.factionGrid.gameObject.activeSelf);
			Assert.False(popup.factionInfoPanel.activeSelf);
		}
		finally
		{
			Managers.Faction.setConfig(levelReq);
			popup.ClosePopup();
			Object.Destroy(popup.gameObject);
		}
	}
}
