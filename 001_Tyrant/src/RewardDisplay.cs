/*
 * Post-combat reward summary. Refresh hides the slots, shows gold and SP only when they are above
 * zero, and shows the item grid only when there are items. It then redraws the level bar from the
 * player's XP; the shorter overload passes zero for the ratings and SP.
 */
using UnityEngine;
using Tyrant;
using System.Collections.Generic;

[AddComponentMenu("Tyrant/Combat/Reward Display")]
public class RewardDisplay : MonoBehaviour {
	public RewardLabel GoldTextSlot;
	public RewardLabel SPTextSlot;
	public ProgressBar LevelBar;
	public tk2dTextMesh LevelLabel;

	public ItemGrid itemGrid;

	/// <summary>
	/// Level drawn last time; it starts at 0, so the first updateLevel treats the current level as
	/// a level-up.
	/// </summary>
	protected int level = 0;

	void Start () {
		updateLevel ();
	}
	
	void Update () {
	
	}

	public void init() { updateLevel (); }
		
	public void HideAll() {
		GoldTextSlot.gameObject.SetActive(false);
		SPTextSlot.gameObject.SetActive(false);
		LevelBar.gameObject.SetActive(false);
	}

	public void Refresh(List<int> cards, int gold, List<ServiceItemData> items) 
	{ 
		Refresh(cards, gold, 0, 0, 0, items);
	}

	protected void updateLevel() {
		// For example, XP 1500, BaseXP 1000 and NextXP 2000 give 500 / 1000.
		int curXP = Managers.Player.XP - Managers.Player.BaseXP;
		int nextXP = Managers.Player.NextXP - Managers.Player.BaseXP;
			
		// return to empty
		if (Managers.Player.Level > level) {
			// On a level-up, the bar jumps to empty without animation before it animates up to the
			// new progress.
			LevelBar.SetAnimation(false);
			LevelBar.SetValue(0, nextXP);
		}
		level = Managers.Player.Level;
		// fill to current
		LevelBar.gameObject.SetActive(true);
		LevelBar.SetAnimation(true);
		LevelBar.SetValue(curXP, nextXP);
		LevelBar.SetText(curXP + " / " + nextXP);
		LevelLabel.text = "Level "+Managers.Player.Level;
	}

	public void Refresh(List<int> cards, int gold, int arenaRating, int trophyRating, int sp, List<ServiceItemData> items) {
		HideAll();
		SetRewardSlot(GoldTextSlot, null, gold);

		
		if (items.Count > 0) {
			itemGrid.loadItems (items);
			itemGrid.gameObject.SetActive (true);
		} else {
			itemGrid.gameObject.SetActive (false);
		}
		updateLevel ();


		SetRewardSlot(SPTextSlot, null, sp);
	}

	private void SetRewardSlot(RewardLabel textSlot, string iconSpriteName, int rewardValue) {
		if (textSlot != null) {
			// Zero or negative rewards hide the slot.
			if (rewardValue > 0) {
				textSlot.gameObject.SetActive(true);
				textSlot.setValue (rewardValue);
			} else {
				textSlot.gameObject.SetActive(false);
			}
		}
		
	}
}
