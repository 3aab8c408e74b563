/*
 * Keeps the upgrade definitions and the player's upgrade state, both keyed by upgrade id. Both are
 * filled from the initialization response at startup and again on each INITIAL_DATA_UPDATED
 * message. Queries for levels, timers and the bank combine these two maps with the player's task
 * data and game time. Start, rush and collect requests run as service coroutines, and all three
 * share onUpgradesUpdated as their callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Tyrant.Utils;

public class UpgradeManager : GameManager
{
	
	public const int STORE_UPGRADE = 1;
	public const int BANK_UPGRADE = 2;
	public const int REPAIRBAY_UPGRADE = 3;
	public const int SQUAD_UPGRADE = 4;
	public const int SENSOR_UPGRADE = 5;
	public const int ENGINEERING_UPGRADE = 6;
	
	/// <summary>
	/// Replaced as a whole by setUpgradeData; Add throws if two definitions share an id.
	/// </summary>
	protected Dictionary<int, ServiceUpgradeDefinition> UPGRADE_DATA;
	
	/// <summary>
	/// Merged by id; entries are overwritten, never removed.
	/// </summary>
	protected Dictionary<int, ServiceUpgradeData> upgradeMap;
	
	//--------------------------------
	// Initialization
	//--------------------------------
	
	public override void Startup()
	{
		// Must exist before OnInitialDataUpdated writes into it.
		upgradeMap = new Dictionary<int, ServiceUpgradeData>();
		
		OnInitialDataUpdated();
		
		Messenger.AddListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
		
		_status = TManagerStatus.Started;
	}
	
	
	public override void Shutdown()
	{
		Messenger.RemoveListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
		
		_status = TManagerStatus.Shutdown;
	}
	
	public void setUpgradeData(List<ServiceUpgradeDefinition> upgradeData)
	{
		UPGRADE_DATA = new Dictionary<int, ServiceUpgradeDefinition>();
		
		foreach (ServiceUpgradeDefinition upgradeDefinition in upgradeData)
		{
			UPGRADE_DATA.Add(upgradeDefinition.UpgradeID, upgradeDefinition);
		}
		
		Messenger.Broadcast("UPGRADES_UPDATED");
	}
	
	private void OnInitialDataUpdated()
	{
		InitResponse initResp = Managers.Initialization.LastResponse;
		setUpgradeData(initResp.UpgradeDefinitions);
		updateUpgradeData(initResp.Upgrades);
	}
	
	//does a specific upgrade exist?
	public ServiceUpgradeDefinition getDefinition(int upgrade_id)
	{
		if(!UPGRADE_DATA.ContainsKey(upgrade_id))
			return null; 
		
		return UPGRADE_DATA[upgrade_id];
	}
	
	public List<DataObject> getUpgradeDefinitions()
	{
		List<DataObject> result = new List<DataObject>();
		
		foreach (ServiceUpgradeDefinition def in UPGRADE_DATA.Values)
		{
			result.Add(def);
		}
		
		return result;
	}
	
	//--------------------------------
	// Current upgrade data functions
	//--------------------------------
	
	public void updateUpgradeData(List<ServiceUpgradeData> upgrades)
	{
		foreach (ServiceUpgradeData upgradeData in upgrades)
		{
			upgradeMap[upgradeData.UpgradeID] = upgradeData;
		}
	}
	
	//is an upgrade finished?
	public bool isCompleted(int upgrade_id)
	{
		return getUpgradeLevel(upgrade_id) >= getUpgradeMaxLevel(upgrade_id);
	}
	
	public ServiceUpgradeData getUpgrade(int upgrade_id)
	{
		if (upgradeMap.ContainsKey(upgrade_id))
		{
			return upgradeMap[upgrade_id];
		}
		else
		{
			return null;
		}
	}
	
	//how high of a level are they currently?
	public int getUpgradeLevel(int upgrade_id)
	{
		ServiceUpgradeData upgradeData = getUpgrade(upgrade_id);
		
		if (upgradeData != null)
		{
			return upgradeData.Level;
		}
		
		return 0;
	}
	
	public int getUpgradeMaxLevel(int upgrade_id)
	{
		ServiceUpgradeDefinition def = getDefinition(upgrade_id);
		
		if (def != null)
		{
			return def.getMaxLevel();
		}
		
		return 0;
	}
	
	//which upgradeID to unlock a particular skill
	public int getUpgradeFromSkill(string skill_id)
	{
		foreach (ServiceUpgradeDefinition def in UPGRADE_DATA.Values)
		{
			if (def.Skill == skill_id)
			{
				return def.UpgradeID;
			}
		}
		
		return 0;
	}
	
	public bool isSkillUnlocked(string skill_id)
	{
		return true;
	}
	
	/// <summary>
	/// Reads the squad definition at its maximum level, not the player's current level, and returns
	/// that level's NumSquads.
	/// </summary>
	public int getNumMaxDecks()
	{
		// only consider max level of squad upgrade
		ServiceUpgradeDefinition def = getDefinition(SQUAD_UPGRADE);
			
		int level = 0;		
		
		int lvl = def.getMaxLevel(); 

		ServiceUpgradeLevelDefinition levelDef = def.getLevel(lvl); 
		
		return levelDef.NumSquads;
	}
	
	//--------------------------------
	// Current task data functions
	//--------------------------------
	
	//start the upgrade for a level, request sent.
	public void startUpgrade(int upgrade_id)
	{
		StartCoroutine(Service.startUpgrade(upgrade_id, onUpgradesUpdated));
	}
	
	//rush upgrade
	public void rushUpgrade()
	{
		StartCoroutine(Service.rushUpgrade(onUpgradesUpdated));
	}
	
	//the user wants the bank money
	public void collectMoney()
	{
		StartCoroutine(Service.collectMoney(onUpgradesUpdated));
	}
	
	//the user received the update
	public void onUpgradesUpdated(APIResponse response)
	{
		// A non-empty ResultMessage is shown to the player, and in that case UPGRADES_UPDATED is
		// not broadcast.
		if (!string.IsNullOrEmpty(response.Response.ResultMessage))
		{
			//display the error!
			Managers.ScreenMgr.Say(response.Response.ResultMessage);
		}
		else
		{
			Messenger.Broadcast("UPGRADES_UPDATED");
		}
	}
	
	public bool isUpgrading()
	{
		// Ids are positive, so 0 or less means no upgrade is running.
		return getUpgradingID() > 0;
	}
	
	//what upgrade is currently being worked on?
	public int getUpgradingID()
	{
		ServiceUserTaskData data = Managers.Player.taskData;		
		return data.BaseUpgradeIndex;
	}
	
	public long getUpgradeEndTime()
	{
		ServiceUserTaskData data = Managers.Player.taskData;		
		return data.BaseUpgradeEndTime;
	}
	
	/// <summary>
	/// The start is derived by subtracting the next level's build time from the end time. Example:
	/// end 5000 and BuildTime 1200 give 3800. Returns 0 when nothing is upgrading or there is no
	/// next level.
	/// </summary>
	public long getUpgradeStartTime()
	{
		int id = getUpgradingID();
		if (id <= 0)
		{
			return 0;
		}
		
		int lvl = getUpgradeLevel(id);
		ServiceUpgradeLevelDefinition level = getDefinition(id).getLevel(lvl + 1);
		
		if(level == null)
		{
			return 0;
		}
		
		long listartTime = getUpgradeEndTime() - level.BuildTime;

		return listartTime;
	}

	/// <summary>
	/// Counts upgrades in the category whose next level exists and whose player level requirement
	/// is met.
	/// </summary>
	public int getNumAvailableUpgrades (int categoryID) 
	{
		int result = 0;
		foreach(ServiceUpgradeDefinition def in UPGRADE_DATA.Values)
		{
			if (def.Category == categoryID) 
			{
				int curlvl = getUpgradeLevel(def.UpgradeID);
				ServiceUpgradeLevelDefinition upgDef = def.getLevel(curlvl+1);
				if(upgDef != null && upgDef.PlayerLevelReq <= Managers.Player.Level)
					result++;
			}
		}

		return result;
	}

	// Returns the current upgrade level (e.g. for fetching the base cost)
	public ServiceUpgradeLevelDefinition getCurrentUpgradeLevel(int upgrade_id) 
	{
		ServiceUpgradeDefinition def = getDefinition(upgrade_id);
		
		if (def == null)
		{
			return null;
		}
		
		int lvl = getUpgradeLevel(upgrade_id); 

		// An id without player data reads level 0 here.
		ServiceUpgradeLevelDefinition upgDef = def.getLevel(lvl); 

		return upgDef;
	}


	//--------------------------------
	// Current bank data functions
	//--------------------------------
	
	// Bank's maximum storage capacity
	public int getBankCapacity()
	{
		ServiceUpgradeLevelDefinition currBankUpgrade = getCurrentUpgradeLevel(BANK_UPGRADE);
		if (currBankUpgrade == null) 
		{
			// Returns 1 when there is no bank definition.
			return 1;
		}

		return currBankUpgrade.BankCap;
	}
	
	// Bank's rate at which credits are generated
	public int getBankRate()
	{
		ServiceUpgradeLevelDefinition currBankUpgrade = getCurrentUpgradeLevel(BANK_UPGRADE);
		if (currBankUpgrade == null) 
		{
			return 1;
		}
		
		return currBankUpgrade.MoneyPerHour; 
	}
	
	// Bank's current credit balance
	public int getCurrentBankAmount()
	{
		ServiceUserTaskData data = Managers.Player.taskData;
		int result = data.BankAmount;
		long secs = Managers.GameTime.seconds-data.LastCollectTime;
		
		//find the multiplier for this bank upgrade
		int rate = getBankRate();
		
		//the rate is per hour
		int newMoney = (int)Math.Floor(secs * rate / 3600f);
		int max = getBankCapacity();
		
		result += newMoney;
		if (result > max) { result = max; } 

		return result;
	}
	
	//bank is how full %
	public float getBankPercentFull()
	{
		float ratio = (float)getCurrentBankAmount() / (float)getBankCapacity();
		// Clamped to the range 0 to 1.
		if (ratio < 0) { ratio = 0; }
		if (ratio > 1) { ratio = 1; }

		return ratio;
	}
	
	//seconds until a bank is full.
	public int getTimeUntilBankIsFull()
	{
		int remainingMoney = getBankCapacity() - getCurrentBankAmount();
		
		//time is in seconds
		int rate = getBankRate();
		
		// Rounded up. Example: 30 credits short at 120 per hour gives ceil(3600*30/120) = 900 s.
		int numSeconds = (int)Math.Ceiling(3600f * (float)remainingMoney / rate);
		
		return numSeconds;
	}
}
