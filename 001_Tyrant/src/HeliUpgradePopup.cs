/*
 * Shows the research screen: a row of category buttons and a HeliUpgradeList for the selected
 * category. OpenPopup and LoadUpgrade choose an upgrade, select its category on both the buttons
 * and the list, and start a LocalTimer given the method name onUpdateTime. onUpdateTime keeps
 * rushCost current while the chosen upgrade is being researched, and it also runs on the
 * UPGRADES_UPDATED message. onShow hides the base's heli while the popup is up and onHide shows it
 * again.
 */
using UnityEngine;

public class HeliUpgradePopup : Popup
{	
	public HomeBaseController controller = null;
	public HeliUpgradeList upgradeList = null;
	public ResearchCategoryBox[] categoryButtons;
	private LocalTimer timer = null;
	/// <summary>
	/// Stays 0 until LoadUpgrade runs; onUpdateTime returns early on 0.
	/// </summary>
	private int upgrade_id = 0;
	private int rushCost = 0;

	void Start()
	{
		base.Start();
		
		ensureTimer();
	}
	
	private void ensureTimer()
	{
		if( timer == null )
		{
			timer = gameObject.AddComponent< LocalTimer >();
			timer.Interval = 1f;
			timer.NotifyMethod = "onUpdateTime";
		}
	}
	
	/// <summary>
	/// The list and each category box are redrawn on show because their data may have changed while
	/// the popup was hidden.
	/// </summary>
	public override void onShow()
	{
		upgradeList.ForceUpdate();
		
		foreach( ResearchCategoryBox box in categoryButtons )
		{
			box.refresh();
		}
		
		controller.setHeliVisible( false );
	}
	
	public override void onHide()
	{
		controller.setHeliVisible( true );
	}
	
	public void OnEnable()
	{
		Messenger.AddListener( "UPGRADES_UPDATED", onUpdateTime );
	}
	
	public void OnDisable()
	{
		Messenger.RemoveListener( "UPGRADES_UPDATED", onUpdateTime );
	}
	
	public void OpenPopup( int upgrade_id = 0 )
	{
		base.OpenPopup();

		LoadUpgrade( upgrade_id );			
	}
	
	public void LoadUpgrade( int upgrade_id )
	{
		ensureTimer();
		
		// With id 0 and a research active, the controller also opens the info popup for that
		// research; with none active, upgrade 1 is used.
		if( upgrade_id == 0 )
		{
			if( Managers.Upgrade.isUpgrading() )
			{
				upgrade_id = Managers.Upgrade.getUpgradingID();

				controller.openUpgradeInfo( upgrade_id );
			}
			else
			{
				upgrade_id = 1;
			}
		}		

		this.upgrade_id = upgrade_id;
		
		ServiceUpgradeDefinition upgrade = Managers.Upgrade.getDefinition( upgrade_id );
		
		// The category comes from the upgrade; if no definition is found, category 2 is chosen
		// when it has available upgrades, otherwise category 1.
		if( upgrade != null )
		{
			setCategory( upgrade.Category );
		}
		else if( Managers.Upgrade.getNumAvailableUpgrades(2) > 0 )
		{
			setCategory( 2 );
		}
		else
		{
			setCategory( 1 );
		}
		
		timer.StartTimer();

		onUpdateTime();
				
		upgradeList.ForceUpdate();
	}	
	
	public override void ClosePopup()
	{
		base.ClosePopup();
		
		timer.StopTimer();
	}
	
	public void setCategory(int categoryID)
	{
		// Exactly the buttons whose categoryID matches are selected; all others are cleared.
		foreach( ResearchCategoryBox button in categoryButtons )
		{
			button.setSelected( categoryID == button.categoryID );
		}
		
		upgradeList.setCategory( categoryID );
	}

	private void onUpdateTime()
	{
		if( upgrade_id == 0 )
		{
			return;
		}
		
		if( Managers.Upgrade.isUpgrading() && Managers.Upgrade.getUpgradingID() == upgrade_id )
		{
			long endTime = Managers.Upgrade.getUpgradeEndTime();
			long startTime = Managers.Upgrade.getUpgradeStartTime();
			// e.g. end 1000 and now 940 give 60 seconds, which the store turns into a price.
			int secondsLeft = (int)(endTime - Managers.GameTime.seconds);
			rushCost = Managers.Store.getSpeedUpCost( secondsLeft );
		}
		else
		{
		}
	}

	/// <summary>
	/// Starts research of the next level of upgrade_id when the coins cover its SoftCost, then
	/// restarts the timer.
	/// </summary>
	public void onUpgradeTapped()
	{
		int curLevel = Managers.Upgrade.getUpgradeLevel( upgrade_id );
		ServiceUpgradeDefinition def = Managers.Upgrade.getDefinition( upgrade_id );
		ServiceUpgradeLevelDefinition nextLevelDef = def.getLevel( curLevel + 1 );
		
		int cost = nextLevelDef.SoftCost;
		if( Managers.Store.canAffordCoins( cost ) )
		{
			Managers.Upgrade.startUpgrade( upgrade_id );
			
			timer.StartTimer();
		}
	}
	
	public void onRushTapped()
	{
		// Same shortfall rule as the info popup: rush when WarBonds reach rushCost, otherwise
		// broadcast the difference.
		if( Managers.Player.WarBonds >= rushCost )
		{
			Managers.Upgrade.rushUpgrade();
		}
		else
		{
			int wbsNeeded = rushCost - Managers.Player.WarBonds;
			
			// Show modal dialog box to show how many WBs you need and how much it's going to cost (if IAP enabled)
			Messenger<int>.Broadcast("PREMIUM_CURRENCY_REQUESTED",wbsNeeded);
		}
	}
	
	public int getUpgradeID()
	{
		return upgrade_id;
	}
}
