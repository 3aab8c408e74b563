using UnityEngine;
using Xunit;

public class TutorialTests
{
	[Fact]
	public void J31_ANewPlayerIsLedToTheSquadBayAndTheServerKeepsTheTutorialsDone()
	{
		Game.Ready(true);
		TutorialManager t = Managers.Tutorial;
		DialogPopup dialog = Managers.ScreenMgr.DialogPopup;
		// The first line shows as the Base screen loads.
		Assert.True(t.InTutorial && dialog.isOpen());
		Assert.Equal("Welcome aboard, Commander. This carrier is our base.", dialog.messageLabel.text);
		HomeBaseController home = BaseScene.Build();
		GameObject bayRoot;
		SquadPopup bay = home.squadPopup = SquadTests.Build(out bayRoot);
		bay.controller = home;
		try
		{
			tk2dButton generator = home.heliButtons[0].getTooltip().GetComponent<tk2dButton>();
			HelicarrierTooltip squads = home.heliButtons[1].getTooltip();
			dialog.onTapNext();
			Assert.Equal("Open the squad bay to ready your units.", dialog.messageLabel.text);

			// The confirmed lines bring the arrow and highlight to the squad bay, the one hotspot that takes a tap.
			dialog.onTapNext();
			Assert.Equal("The squad bay is here.", dialog.messageLabel.text);
			Assert.Same(squads.getTutorialElement(), t.getArrowTarget());
			Assert.True(squads.getTutorialElement().highlight.activeSelf);
			Assert.False(generator.Press());
			Assert.True(squads.GetComponent<tk2dButton>().Press());

			// The open bay ends the first tutorial; the second's line shows over it.
			Assert.True(bay.isOpen());
			Assert.Equal(1, Managers.Player.TutorialSetting);
			Assert.Equal("Drag units from the reserves into your squad to deploy them.", dialog.messageLabel.text);
			dialog.onTapNext();
			Assert.False(t.InTutorial);
			Assert.False(dialog.isOpen());
			Assert.True(generator.enabled);

			// The server keeps -1, all done: read back after the flags' replies.
			Game.Until(() => BaseScene.User().TutorialSetting == -1);
			ServiceUserData seen = BaseScene.User();
			Managers.Initialization.ForceRefresh();
			Game.Until(() => BaseScene.User() != seen);
			Assert.Equal(-1, BaseScene.User().TutorialSetting);
		}
		finally
		{
			BaseScene.Close(home);
			Game.Done(bayRoot);
		}
	}
}
