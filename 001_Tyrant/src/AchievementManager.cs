/*
 * Tracks achievement data handed in by callers, shows the opening speech of one newly seen
 * achievement and reports milestone progress to Unity's Social API. UpdateAchievements stores the
 * list and remembers one unviewed achievement with speech lines. The SCREEN_LOADED listener added
 * in Startup plays that speech once the Base screen loads and marks it viewed in PlayerPrefs.
 * UpdateCompleted stores completed achievements and broadcasts them unless a battle is on screen;
 * BroadcastCompleted can send the stored list later. The record methods turn game events into
 * percentage progress for the matching Social achievement id.
 */
using System.Collections.Generic;
using UnityEngine;
using Tyrant.Utils;

[AddComponentMenu("Tyrant/Managers/Achievement Manager")]
public class AchievementManager : GameManager
{
	#region Placeholder Android Achievements

	private const string ACHIEVEMENT_MISSION_3 = "YOUR_ACHIEVEMENT_ID_MISSION_3";
	private const string ACHIEVEMENT_MISSION_503 = "YOUR_ACHIEVEMENT_ID_MISSION_503";
	private const string ACHIEVEMENT_MISSION_619 = "YOUR_ACHIEVEMENT_ID_MISSION_619";
	private const string ACHIEVEMENT_FUSE_EQUIPMENT = "YOUR_ACHIEVEMENT_ID_FUSE_EQUIPMENT";
	private const string ACHIEVEMENT_FUSE_EQUIPMENT_8 = "YOUR_ACHIEVEMENT_ID_FUSE_EQUIPMENT_8";
	private const string ACHIEVEMENT_FUSE_DARIUS = "YOUR_ACHIEVEMENT_ID_FUSE_DARIUS";
	private const string ACHIEVEMENT_GET_T3 = "YOUR_ACHIEVEMENT_ID_GET_T3";
	private const string ACHIEVEMENT_GET_T4 = "YOUR_ACHIEVEMENT_ID_GET_T4";
	private const string ACHIEVEMENT_GET_T5 = "YOUR_ACHIEVEMENT_ID_GET_T5";
	private const string ACHIEVEMENT_PVP_1000 = "YOUR_ACHIEVEMENT_ID_PVP_1000";
	private const string ACHIEVEMENT_PVP_2000 = "YOUR_ACHIEVEMENT_ID_PVP_2000";
	private const string ACHIEVEMENT_PVP_4000 = "YOUR_ACHIEVEMENT_ID_PVP_4000";

	#endregion

	/// <summary>
	/// Null until the first UpdateAchievements call; entries are later iterated as
	/// ServiceAchievementData.
	/// </summary>
	private List<DataObject> _achievements = null;
	private List< DataObject > _completed = null;
	/// <summary>
	/// Pending achievement whose speech waits for the Base screen; when several items qualify in
	/// one update, the last one in the list wins because the loop overwrites it.
	/// </summary>
	ServiceAchievementData newAchievement;

	public bool hasViewedAchievement(int achievement_id)
	{
		// Only the key's existence matters; the stored value is never read.
		return PlayerPrefs.HasKey("viewed_achievement." + achievement_id);
	}

	public void setViewedAchievement(int achievement_id)
	{
		PlayerPrefs.SetInt("viewed_achievement." + achievement_id, 1);
	}

	public bool HasCompleted
	{
		get
		{
			return _completed != null && _completed.Count > 0;
		}
	}

	public override void Startup()
	{
		_status = TManagerStatus.Started;

		Messenger.AddListener("SCREEN_LOADED", onScreenLoaded);
	}

    public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;

		Messenger.RemoveListener("SCREEN_LOADED", onScreenLoaded);
	}

	/// <summary>
	/// Compares against the list from the previous update, so an achievement already seen in an
	/// earlier update is not queued again.
	/// </summary>
	bool hasReadyAchievement( int achievement_id )
	{
		if( _achievements == null ) return false;

		foreach( ServiceAchievementData item in _achievements )
		{
			if( item.achievement_id == achievement_id ) return true;
		}

		return false;
	}
	
	public void UpdateAchievements( List< ServiceAchievementData > data )
	{
		foreach( ServiceAchievementData item in data )
		{
			// Runs before _achievements is replaced at the end of this method, so the check uses
			// the old list; reversing that order would make every item count as already present.
			if( !hasReadyAchievement(item.achievement_id) && item.speechOpen.Count > 0 && !hasViewedAchievement(item.achievement_id) )
			{
				newAchievement = item;
			}
		}
	
		_achievements = DataObject.convertDataList<ServiceAchievementData>( data );
		Messenger.Broadcast( "ACHIEVEMENTS_UPDATED" );
	}

	public List< DataObject > getAchievements()
	{
		return _achievements;
	}

	public void UpdateCompleted( List< ServiceAchievementData > data )
	{
		_completed = DataObject.convertDataList<ServiceAchievementData>( data );

		// During a battle the list is stored but not sent; BroadcastCompleted re-sends the stored
		// list later.
		if (Managers.ScreenMgr.CurrentScreen == TScreen.Battle)
			return;

		Messenger<List< DataObject > >.Broadcast( "ACHIEVEMENTS_COMPLETED", _completed );
	}
	
	public void BroadcastCompleted()
	{
		Messenger<List< DataObject > >.Broadcast( "ACHIEVEMENTS_COMPLETED", _completed );
	}

	public bool hasReadyAchievements()
	{
		if( _achievements == null ) return false;

		foreach( ServiceAchievementData item in _achievements )
		{
			// Ready means progress has reached its maximum, for example 10 of 10.
			if( item.progress >= item.max_progress ) return true;
		}

		return false;
	}

	public void completeAchievement( int achievement_id )
	{
		// The completion request runs as a coroutine; its callback only rebroadcasts
		// ACHIEVEMENTS_UPDATED and leaves _achievements unchanged.
		StartCoroutine( Service.completeAchievement( achievement_id, onUpdateAchievements ) );
	}

	public void onUpdateAchievements( APIResponse response )
	{
		Messenger.Broadcast( "ACHIEVEMENTS_UPDATED" );
	}

	public void onScreenLoaded()
	{
		// On other screens the pending achievement is kept until a Base screen load.
		if( Managers.ScreenMgr.CurrentScreen != TScreen.Base  ) 
			return;

		if( newAchievement != null )
		{
			handleNewAchievement( newAchievement );
			// Cleared so the speech plays only once per pending achievement.
			newAchievement = null;
		}
	}

	void handleNewAchievement( ServiceAchievementData achievement )
	{
		if( achievement.speechOpen.Count > 0 )
		{
			Managers.ScreenMgr.DialogPopup.loadLines( achievement.speechOpen, false );
			// Marking it viewed keeps later updates from queuing it again.
			setViewedAchievement( achievement.achievement_id );
		}
	}

	/**
	 * Record progress for android achievements
	 */

	public void recordMissionProgress( int mission_id )
	{
		// Mission ids other than 3, 503 and 619 report nothing.
		switch( mission_id )
		{
		case 3:
			recordProgress( ACHIEVEMENT_MISSION_3, 100 );
			break;
		case 503:
			recordProgress( ACHIEVEMENT_MISSION_503, 100 );
			break;
		case 619:
			recordProgress( ACHIEVEMENT_MISSION_619, 100 );
			break;
		}
	}

	public void recordPvpRating( int rating )
	{
		// Progress is a percentage of each threshold: a rating of 1500 reports 150, 75 and 37.5,
		// with no clamping at 100.
		recordProgress( ACHIEVEMENT_PVP_1000, rating * 100.0f / 1000.0f );
		recordProgress( ACHIEVEMENT_PVP_2000, rating * 100.0f / 2000.0f );
		recordProgress( ACHIEVEMENT_PVP_4000, rating * 100.0f / 4000.0f );
	}

	public void recordUnitAcquired( int rarity )
	{
		// Tiers are cumulative, so rarity 5 reports all three achievements and rarity 2 reports
		// none.
		if( rarity >= 3 ) recordProgress( ACHIEVEMENT_GET_T3, 100 );
		if( rarity >= 4 ) recordProgress( ACHIEVEMENT_GET_T4, 100 );
		if( rarity >= 5 ) recordProgress( ACHIEVEMENT_GET_T5, 100 );
	}

	public void recordFuseEquipment( int item_id )
	{
		recordProgress( ACHIEVEMENT_FUSE_EQUIPMENT, 100 );
	}

	public void recordFusion( int unit_id )
	{
		if( unit_id == 503 ) recordProgress( ACHIEVEMENT_FUSE_DARIUS, 100 );
	}

	private void recordProgress( string id, float progress )
	{
		// Nothing is reported for an empty id; the result is only logged in the callback.
		if (Social.localUser != null && !string.IsNullOrEmpty(id)) 
		{
			Social.ReportProgress (id, progress, (bool success) => {
				Debug.Log ("Record progress id=" + id + " success=" + success);
			});
		}
	}
}
