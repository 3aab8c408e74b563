using System.Collections.Generic;
using Tyrant.Utils;

/// <summary>
/// Announces the achievements that the server reports completed, with their rewards. Claim asks the
/// server to pay each one; the popup closes when a reply brings the emptied completed list, so that
/// the navigation the ScreenManager held meanwhile runs then (closing before would hold it again).
/// It stands switched on in the boot scene, to listen from its Awake; Popup.Start hides it.
/// </summary>
public class AchievementPopup : Popup
{
	protected List<DataObject> _completed;
	protected bool _claimed;

	protected override void Awake()
	{
		base.Awake();
		Messenger<List<DataObject>>.AddListener("ACHIEVEMENTS_COMPLETED", onCompleted);
	}

	void OnDestroy()
	{
		Messenger<List<DataObject>>.RemoveListener("ACHIEVEMENTS_COMPLETED", onCompleted);
	}

	void onCompleted(List<DataObject> completed)
	{
		// Every full reply reports the list, mostly empty.
		if (completed.Count == 0)
		{
			if (_claimed)
			{
				_claimed = false;
				ClosePopup();
			}
			return;
		}
		_completed = completed;
		string text = "";
		foreach (ServiceAchievementData a in completed)
			text += a.name + ": +" + a.reward_gold + " credits\n";
		OpenPopup("Achievement Complete", text.TrimEnd());
	}

	public void onClaimTapped()
	{
		Managers.Audio.PlaySound(ButtonTappedSound);
		foreach (ServiceAchievementData a in _completed)
			Managers.Achievement.completeAchievement(a.achievement_id);
		_claimed = true;
	}
}
