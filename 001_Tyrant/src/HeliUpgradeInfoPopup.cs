/*
 * Shows one research upgrade in a popup: its name and description, a detail panel chosen by what
 * the upgrade grants, and either the cost and requirements of its next level or, while it is the
 * upgrade being researched, a progress bar with a rush price. LoadUpgrade picks the upgrade and
 * fills the parts that do not change, then starts a LocalTimer that is given the method name
 * onUpdateTime and an interval of 1. onUpdateTime redraws the time-dependent parts, and it also
 * runs on the UPGRADES_UPDATED message. upgrade_id and rushCost are kept between these calls so
 * the tap handlers act on what is on screen, and ClosePopup stops the timer.
 */
using UnityEngine;

public class HeliUpgradeInfoPopup : Popup
{	
	public HomeBaseController controller = null;
	public GameObject upgradeWidget = null;
	public tk2dTextMesh upgradeTimeLabel = null;
	public tk2dTextMesh upgradeCostLabel = null;
	public tk2dTextMesh descLabel = null;
	public UnitStatPanel statPanel = null;
	public tk2dTextMesh playerLevelReq;
	public tk2dTextMesh ratingReq;
	public tk2dTextMesh skillDetails;
	public GameObject statPanelWidget = null;
	public UnitInfoPanel unitInfoPanel = null;
	public GameObject rushWidget = null;
	public ProgressBar timerProgress = null;
	public tk2dTextMesh rushCostLabel = null;
	/// <summary>
	/// Created lazily by ensureTimer because LoadUpgrade can be called before Start has run.
	/// </summary>
	private LocalTimer timer = null;
	/// <summary>
	/// 0 means nothing is loaded yet; onUpdateTime does nothing until LoadUpgrade sets it.
	/// </summary>
	private int upgrade_id = 0;
	/// <summary>
	/// Last price computed by onUpdateTime; onRushTapped compares the player's WarBonds against it,
	/// so it is only as fresh as the last tick.
	/// </summary>
	private int rushCost = 0;


	void Start()
	{
		base.Start();
		
		ensureTimer();
	}
	
	/// <summary>
	/// The null guard makes repeated calls from Start and LoadUpgrade add only one LocalTimer
	/// component.
	/// </summary>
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
	/// The listener is registered only while the popup is enabled, and OnDisable removes the same
	/// delegate.
	/// </summary>
	public void OnEnable()
	{
		Messenger.AddListener( "UPGRADES_UPDATED", onUpdateTime );
	}
	
	public void OnDisable()
	{
		Messenger.RemoveListener( "UPGRADES_UPDATED", onUpdateTime );
	}
	
	public void OpenPopup( int upgrade_id )
	{
		base.OpenPopup();
		
		LoadUpgrade( upgrade_id );			
	}
	
	/// <summary>
	/// An id of 0 means pick a default: the upgrade being researched if there is one, otherwise
	/// upgrade 1.
	/// </summary>
	public void LoadUpgrade( int upgrade_id )
	{
		ensureTimer();
		
		if( upgrade_id == 0 )
		{
			if( Managers.Upgrade.isUpgrading() )
			{
				upgrade_id = Managers.Upgrade.getUpgradingID();
			}
			else
			{
				upgrade_id = 1;
			}
		}		

		this.upgrade_id = upgrade_id;
		
		ServiceUpgradeDefinition def = Managers.Upgrade.getDefinition( upgrade_id );
		
		setTitle( def.Name );			
		descLabel.text = def.Desc;
		
		// Exactly one detail view is shown: equipment stats when the upgrade grants equipment, a
		// unit card when it grants a card (equipment wins if both are set), otherwise a comparison
		// of the current and next level.
		if( def.EquipmentID > 0 )
		{
			skillDetails.gameObject.SetActive( false );
			statPanelWidget.gameObject.SetActive( true );
			unitInfoPanel.gameObject.SetActive( false );
			
			statPanel.load( Managers.Equipment.getEquipmentByID( def.EquipmentID ) );
		}
		else if( def.Card > 0 )
		{
			skillDetails.gameObject.SetActive( false );
			statPanelWidget.gameObject.SetActive( false );
			unitInfoPanel.gameObject.SetActive( true );
			
			unitInfoPanel.LoadCard( def.Card );
		}
		else
		{
			// At level 2, for example, the panel compares level 2 with level 3.
			int curLevel = Managers.Upgrade.getUpgradeLevel( upgrade_id );
			
			ServiceUpgradeLevelDefinition currentLevelDef = def.getLevel( curLevel ); 
			ServiceUpgradeLevelDefinition nextLevelDef = def.getLevel( curLevel + 1 );
			
			statPanel.load( currentLevelDef, nextLevelDef );

			statPanelWidget.gameObject.SetActive( true );
			skillDetails.gameObject.SetActive( false );
			unitInfoPanel.gameObject.SetActive( false );
		}
		
		// Calling onUpdateTime directly fills the widgets at once instead of waiting for the first
		// tick.
		timer.StartTimer();
		onUpdateTime();			
	}	
	
	public override void ClosePopup()
	{
		base.ClosePopup();
		
		timer.StopTimer();
	}

	/// <summary>
	/// Chooses between two widgets: the rush widget when this upgrade is the one in progress,
	/// otherwise the upgrade widget with the cost and requirements of the next level.
	/// </summary>
	private void onUpdateTime()
	{
		if( upgrade_id == 0 )
		{
			return;
		}
		
		ServiceUpgradeDefinition def = Managers.Upgrade.getDefinition( upgrade_id );
		
		// The +1 makes curLevel name the next level here, unlike in LoadUpgrade.
		int curLevel = Managers.Upgrade.getUpgradeLevel( upgrade_id ) + 1;
		ServiceUpgradeLevelDefinition nextLevelDef = def.getLevel( curLevel );

		if( Managers.Upgrade.isUpgrading() && Managers.Upgrade.getUpgradingID() == upgrade_id )
		{
			rushWidget.gameObject.SetActive( true );
			upgradeWidget.gameObject.SetActive( false );
			
			long endTime = Managers.Upgrade.getUpgradeEndTime();
			long startTime = Managers.Upgrade.getUpgradeStartTime();
			// Remaining seconds on the game clock; e.g. end 1000 and now 940 give 60.
			int secondsLeft = (int)(endTime - Managers.GameTime.seconds);
			
			// if finished, refresh.
			if( secondsLeft <= 0 )
			{
				// When the research has ended, Initialization.Refresh runs instead of drawing a
				// zero or negative timer, and the return skips the rest of this tick.
				Managers.Initialization.Refresh();
				return;
			}
			
			// Progress is elapsed time over total time: start 400, end 1000 and now 940 give 540
			// of 600.
			timerProgress.SetValue( (int)(Managers.GameTime.seconds - startTime), (int)(endTime - startTime) );
			timerProgress.SetText( "" + FormatUtils.TimeFull( secondsLeft ) + " left" );
			
			rushCost = Managers.Store.getSpeedUpCost( secondsLeft );
			// A negative cost leaves the previous label text in place.
			if( rushCost >= 0 )
			{
				rushCostLabel.text = "" + rushCost;
			}
		}
		else
		{
			rushWidget.gameObject.SetActive( false );
			
			// When getLevel returns no next level there is nothing to buy, so the upgrade widget
			// is hidden.
			if( def == null || nextLevelDef == null )
			{
				upgradeWidget.gameObject.SetActive( false );
				return;
			}
			
			upgradeWidget.gameObject.SetActive( true );
			
			upgradeTimeLabel.text = "" + FormatUtils.TimeFull( nextLevelDef.BuildTime );
			
			upgradeCostLabel.text = "" + nextLevelDef.SoftCost;
			
			// Both requirement labels are reset to hidden and white on every tick, so a
			// requirement that is met, or absent on this level, does not keep its old look.
			playerLevelReq.gameObject.SetActive( false );
			ratingReq.gameObject.SetActive( false );	
			
			playerLevelReq.color = Color.white;
			ratingReq.color = Color.white;
			// A requirement of 0 means none; a shown requirement turns red while the player is
			// below it, e.g. requirement 10 at player level 8.
			if( nextLevelDef.PlayerLevelReq > 0 )
			{
				playerLevelReq.gameObject.SetActive( true );
				playerLevelReq.text = "Requires Player Lv." + nextLevelDef.PlayerLevelReq;
				
				if( nextLevelDef.PlayerLevelReq > Managers.Player.Level )
				{
					playerLevelReq.color = Color.red;
				}
			}
			
			if( nextLevelDef.RatingReq > 0 )
			{
				ratingReq.gameObject.SetActive( true );
				ratingReq.text = "" + nextLevelDef.RatingReq + " Dominance";
				
				if( nextLevelDef.RatingReq > Managers.Player.TrophyRating )
				{
					ratingReq.color = Color.red;
				}
			}
		}
	}

	/// <summary>
	/// Used as the confirm callback in onUpgradeTapped: closes the popup and reopens it on the
	/// upgrade already being researched.
	/// </summary>
	protected void onViewUpgrade()
	{
		ClosePopup();
		
		OpenPopup( Managers.Upgrade.getUpgradingID() );
	}
	
	/// <summary>
	/// Only one research runs at a time: if one is active, the player is offered a view of it
	/// instead of starting another.
	/// </summary>
	public void onUpgradeTapped()
	{
		if( Managers.Upgrade.isUpgrading() )
		{
			Managers.ScreenMgr.ConfirmPopup.setConfirmCallback( onViewUpgrade );
			Managers.ScreenMgr.ConfirmPopup.openConfirm( "Research", "You are already researching something.  View active research?" );
			return;
		}

		int curLevel = Managers.Upgrade.getUpgradeLevel( upgrade_id );
		ServiceUpgradeDefinition def = Managers.Upgrade.getDefinition( upgrade_id );
		ServiceUpgradeLevelDefinition nextLevelDef = def.getLevel( curLevel + 1 );
		
		int cost = nextLevelDef.SoftCost;

		// If the coins fall short nothing happens; after a start, the timer is restarted so the
		// next ticks show the rush state.
		if( Managers.Store.canAffordCoins( cost ) )
		{
			Managers.Upgrade.startUpgrade( upgrade_id );
			timer.StartTimer();
		}
	}
	
	public void onRushTapped()
	{
		// Rush when WarBonds cover rushCost; otherwise broadcast the shortfall, e.g. cost 25 with
		// 10 held requests 15.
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
