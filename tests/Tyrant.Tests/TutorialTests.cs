using _MessengerCallbacks;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	// Restarts the tutorial manager as a new start would, at the given tutorial setting.
	static void Restart(int setting, int campaignProgress = -1)
	{
		TutorialManager t = Managers.Tutorial;
		// A guide left running by another test is finished first.
		for (int i = 0; i < 5 && t.Disabled && t.CurrentStep != null; i++)
			t.ConfirmMessage();
		Managers.Player.TutorialSetting = setting;
		Game.Settle();
		// Set after the flag's reply, which brings the campaigns anew.
		if (campaignProgress >= 0)
			Managers.Mission.getCampaign(1).Progress = campaignProgress;
		t.Shutdown();
		t.Startup();
		Game.Until(() => t.Status == TManagerStatus.Started);
	}

	// A scene element the tutorial can name, with a button on it.
	static TutorialElement Element(string id, bool hidden)
	{
		TutorialElement e = Host.Blank<TutorialElement>(id, null);
		e.ElementID = id;
		e.hiddenElement = hidden;
		e.gameObject.AddComponent<tk2dButton>();
		e.highlight.SetActive(false);
		return e;
	}

	[Fact]
	public void TutorialRunsItsStepsFromTheServerDataLocksTheUiAndEnds()
	{
		Game.Ready();
		int setting = Managers.Player.TutorialSetting;
		ServiceCampaignData first = Managers.Mission.getCampaign(1);
		int progress = first == null ? 0 : first.Progress;
		TutorialManager t = Managers.Tutorial;
		DialogPopup dialog = Managers.ScreenMgr.DialogPopup;
		TutorialElement squadBay = Element("heli.4", false), generator = Element("heli.2", false), store = Element("heli.9", true);
		GameObject other = Host.Named("OtherButton", null);
		tk2dButton otherButton = other.AddComponent<tk2dButton>();
		int settingsSaved = 0;
		Callback onInit = () => settingsSaved++;
		try
		{
			// A player past the first mission skips the tutorials.
			if (first != null)
			{
				Restart(0, 1);
				Assert.True(t.Disabled);
				Assert.Equal(-2, Managers.Player.TutorialSetting);
				Managers.Mission.getCampaign(1).Progress = 0;
			}

			Restart(1);
			Assert.Equal(2, t.CurrentTutorial.ID);
			Restart(0);
			Assert.True(t.InTutorial);
			Assert.Equal(1, t.CurrentTutorial.ID);
			Assert.Equal(1, t.CurrentStep.ID);
			// The first step waits for its requirement, the Base screen.
			Assert.False(dialog.isOpen());
			t.SendEvent("screen", "Base");
			Assert.True(dialog.isOpen());
			Assert.Equal("Welcome aboard, Commander. This carrier is our base.", dialog.messageLabel.text);
			Assert.False(otherButton.enabled);
			Assert.False(store.gameObject.activeSelf);
			dialog.onTapNext();
			Assert.Equal("Open the squad bay to ready your units.", dialog.messageLabel.text);
			Assert.Equal(1, t.CurrentStep.ID);

			// Confirming the last line meets step 2's requirement: its line, arrow and highlight show,
			// and only the arrow's element takes taps.
			dialog.onTapNext();
			Assert.Equal(2, t.CurrentStep.ID);
			Assert.Equal("The squad bay is here.", dialog.messageLabel.text);
			Assert.Same(squadBay, t.getArrowTarget());
			Assert.True(squadBay.highlight.activeSelf);
			Assert.False(generator.highlight.activeSelf);
			Assert.True(squadBay.GetComponent<tk2dButton>().enabled);
			Assert.False(generator.GetComponent<tk2dButton>().enabled);
			Assert.False(otherButton.enabled);
			Assert.False(store.gameObject.activeSelf);

			// The completion flag moves to tutorial 2 and saves its index with the server.
			Messenger.AddListener("INITIAL_DATA_UPDATED", onInit);
			t.SendEvent("popup", "squad", "1");
			Assert.Equal(1, Managers.Player.TutorialSetting);
			Assert.Equal(2, t.CurrentTutorial.ID);
			Assert.False(dialog.isOpen());
			Assert.Same(generator, t.getArrowTarget());
			Assert.True(generator.highlight.activeSelf);
			Assert.False(squadBay.highlight.activeSelf);
			Assert.True(generator.GetComponent<tk2dButton>().enabled);
			Assert.False(squadBay.GetComponent<tk2dButton>().enabled);
			Game.Frames(10);
			Managers.Initialization.ForceRefresh();
			Game.Until(() => settingsSaved > 0);
			Assert.Equal(1, Managers.Player.TutorialSetting);

			// The last completion ends the tutorials at -1 and frees the UI.
			t.SendEvent("popup", "equipment", "1");
			Assert.Equal(-1, Managers.Player.TutorialSetting);
			Assert.False(t.InTutorial);
			Assert.True(otherButton.enabled);
			Assert.True(squadBay.GetComponent<tk2dButton>().enabled);
			Assert.True(store.gameObject.activeSelf);
			Assert.False(generator.highlight.activeSelf);

			// A guide starts once on its trigger, without locking the UI.
			PlayerPrefs.DeleteKey("guide.1");
			t.SendEvent("popup", "fusion", "1");
			Assert.True(dialog.isOpen());
			Assert.Equal("Two matching units and some alloy fuse into a stronger one.", dialog.messageLabel.text);
			Assert.Equal(1, PlayerPrefs.GetInt("guide.1"));
			Assert.True(otherButton.enabled);
			dialog.onTapNext();
			Assert.False(dialog.isOpen());
			t.SendEvent("popup", "fusion", "1");
			Assert.False(dialog.isOpen());
		}
		finally
		{
			Messenger.RemoveListener("INITIAL_DATA_UPDATED", onInit);
			if (first != null) Managers.Mission.getCampaign(1).Progress = progress;
			Restart(setting);
			Managers.ScreenMgr.UnlockUI();
			foreach (GameObject g in new[] { squadBay.gameObject, generator.gameObject, store.gameObject, other })
				Object.Destroy(g);
			Game.Frames(1);
		}
	}
}
