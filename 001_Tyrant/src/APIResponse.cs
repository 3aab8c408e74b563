/*
 * Turns a general server reply into typed data and feeds it to the game's managers. The JSON
 * constructor runs after the base constructor and reads each optional field. Many of them,
 * including server time, user data, factions, equipment, inventory, fusion recipes, upgrade
 * definitions, active events and the store rates, reach their manager at once. Decks, cards, task
 * data, upgrades, locations, campaigns, collected money and new units are only kept on properties.
 * Those kept values are applied by updateData, and local notifications are rebuilt by
 * updateNotifications, both only when Managers.IsReady is true at the end of construction. Both
 * methods are public, so they can be run again later.
 */
using UnityEngine;
using Tyrant;

using System.Collections.Generic;
using System.Globalization;
using Tyrant.Utils;

public class APIResponse : GameServiceResponse
{
    public int serverTime { get; set; }
    public ServiceUserData userData { get; set; }
    public ServiceUserTaskData userTaskData { get; set; }

    public ServiceGuildData myGuildData { get; set; }
    public List<ServiceGuildData> guildList { get; set; }
    public List<ServiceGuildData> guildInvites { get; set; }
    public List<ServiceGuildMemberData> recruitsList { get; set; }

    public List<ServiceStoreItemData> StoreItems { get; set; }
    public List<ServiceCardData> NewCards { get; set; }
    public ServiceStoreItemData StoreBanner { get; set; }

    public List<ServiceUpgradeData> Upgrades { get; set; }

    public int collectedMoney { get; set; }
    public List<ServiceEquipmentData> Equipment { get; set; }
    public List<ServiceInventoryData> Inventory { get; set; }

    /// <summary>
    /// After the JSON constructor this is never null, because an empty ServiceCombatData is created
    /// when "battle_data" is absent. The parameterless constructor leaves it null, which MatchFound
    /// allows for.
    /// </summary>
    public ServiceCombatData BattleData { get; set; }

    public List<ServiceCardData> Cards { get; set; }
    public List<ServiceDeckData> Decks { get; set; }
    public List<ServiceEventData> Events { get; set; }
    public List<Location> Locations { get; set; }
    public List<ServiceCampaignData> CurrentCampaigns { get; set; }

    /// <summary>
    /// Set only when "hunting_targets" is present, and null otherwise; each entry is built as a
    /// ServiceRivalData but held as a DataObject.
    /// </summary>
    public List<DataObject> rivals { get; private set; }
    public string newRival { get; private set; }

    /// <summary>
    /// Raw JSON handed to analytics at the end of the constructor, but only when the managers are
    /// ready.
    /// </summary>
    public JSONObject commonFields { get; private set; }

    /// <summary>
    /// Kept privately after being passed to the faction manager in the constructor.
    /// </summary>
    List<ServiceFactionData> factions;
    ServiceFactionInfoData factionInfo;

    /// <summary>
    /// Sets no fields and touches no manager, so every list and BattleData stays null.
    /// </summary>
    public APIResponse() : base()
    {

    }

    /// <summary>
    /// By the time this body runs, the base constructor has already built Response and Request,
    /// applied achievements and checked the version.
    /// </summary>
    public APIResponse(JSONObject json) : base(json)
    {
        // if we have server time, follow it
        if (json.HasField("time"))
        {
            // The JSON number is a float, and the cast truncates it, so 12.9 becomes 12.
            serverTime = (int)json.GetField("time").n;
            Managers.GameTime.updateTime(serverTime);
        }

        // user data
        userData = mapField<ServiceUserData>(json, "user_data");
        if (userData != null)
        {
            Managers.Player.UpdateUserData(userData);
        }

        // user tasks
        userTaskData = mapField<ServiceUserTaskData>(json, "user_tasks");

        // money collected
        collectedMoney = JSONUtils.ToJSONInt(json, "collected_money");

        // myguild
        if (json.HasField("faction"))
        {
            myGuildData = mapField<ServiceGuildData>(json, "faction");
        }

        if (json.HasField("locations"))
        {
            Locations = JSONUtils.ToJSONList<Location>(json, "locations");
        }

        if (json.HasField("current_campaigns"))
        {
            CurrentCampaigns = JSONUtils.ToJSONList<ServiceCampaignData>(json, "current_campaigns");
        }

        if (json.HasField("factions"))
        {
            factions = JSONUtils.ToJSONList<ServiceFactionData>(json, "factions");
            Managers.Faction.UpdateFactions(factions);
        }

        if (json.HasField("faction_levels"))
        {
            List<ServiceFactionLevelData> factionLevels = JSONUtils.ToJSONList<ServiceFactionLevelData>(json, "faction_levels");
            Managers.Faction.UpdateFactionLevels(factionLevels);
        }

        // myguild
        if (json.HasField("faction_info"))
        {
            factionInfo = new ServiceFactionInfoData(json.GetField("faction_info"));
            Managers.Faction.UpdateMyFaction(factionInfo);
        }

        if (json.HasField("faction_config"))
        {
            JSONObject factionConfig = json.GetField("faction_config");
            // When the config has no "level_req", the value 1 is passed as its default.
            Managers.Faction.setConfig(JSONUtils.ToJSONInt(factionConfig, "level_req", 1));
        }

        if (json.HasField("equipment"))
        {
            Equipment = JSONUtils.ToJSONList<ServiceEquipmentData>(json, "equipment");
            Managers.Equipment.setEquipmentData(Equipment);
        }

        if (json.HasField("user_inventory"))
        {
            Inventory = JSONUtils.ToJSONList<ServiceInventoryData>(json, "user_inventory");
            Managers.Inventory.setInventory(Inventory);
        }

        if (json.HasField("common_fields"))
        {
            commonFields = json.GetField("common_fields");
        }

        if (json.HasField("store_items"))
        {
            StoreItems = JSONUtils.ToJSONList<ServiceStoreItemData>(json, "store_items");
        }

        if (json.HasField("store_banner"))
        {
            StoreBanner = new ServiceStoreItemData(json.GetField("store_banner"));
        }

        if (json.HasField("new_units"))
        {
            NewCards = JSONUtils.ToJSONList<ServiceCardData>(json, "new_units");
        }

        if (json.HasField("fusion_recipes"))
        {
            List<ServiceFusionData> fusionData = JSONUtils.ToJSONList<ServiceFusionData>(json, "fusion_recipes");
            Managers.Fusion.setFusionData(fusionData);
        }

        if (json.HasField("base_upgrades"))
        {
            Upgrades = JSONUtils.ToJSONList<ServiceUpgradeData>(json, "base_upgrades");
        }

        if (json.HasField("upgrades_data"))
        {
            Managers.Upgrade.setUpgradeData(JSONUtils.ToJSONList<ServiceUpgradeDefinition>(json, "upgrades_data"));
        }

        if (json.HasField("user_units"))
        {
            // Entries that convert to false are skipped, so Cards can be shorter than the JSON
            // list.
            Cards = new List<ServiceCardData>();
            int count = 0;
            JSONObject cards = json.GetField("user_units");
            foreach (JSONObject j in cards.list)
            {               
                if (j)
                {
                    Cards.Add(new ServiceCardData(j));
                }
                count++;
            }
        }

        if (json.HasField("active_events"))
        {
            Events = new List<ServiceEventData>();
            foreach (JSONObject j in json.GetField("active_events").list)
            {
                if (j)
                {
                    Events.Add(new ServiceEventData(j));
                }
            }
            Managers.Events.setActiveEvents(Events);
        }

        if (json.HasField("user_decks"))
        {
            Decks = new List<ServiceDeckData>();
            foreach (JSONObject j in json.GetField("user_decks").list)
            {
                if (j)
                {
                    Decks.Add(new ServiceDeckData(j));
                }
            }
        }


        // The else branch matters because the "unit_sp_gained" step below writes into BattleData
        // without a null check.
        if (json.HasField("battle_data"))
        {
            BattleData = new ServiceCombatData(json.GetField("battle_data"));
        }
        else
        {
            BattleData = new ServiceCombatData();
        }

        if (json.HasField("unit_sp_gained"))
        {
            BattleData.CardLevelUpData = JSONUtils.ToJSONList<ServiceCardLevelUpData>(json, "unit_sp_gained");
        }

        if (json.HasField("hunting_targets"))
        {
            // Unlike the other lists, these entries are added without the false check.
            rivals = new List<DataObject>();

            foreach (JSONObject r in json.GetField("hunting_targets").list)
            {
                rivals.Add(new ServiceRivalData(r));
            }
        }
        if (json.HasField("new_rival"))
        {
            newRival = JSONUtils.ToJSONString(json, "new_rival");
        }

        // Get all the stamina/energy details
        if (json.HasField("sc_b"))
        {
            // InvariantCulture makes "0.75" parse the same way on devices whose locale uses a
            // decimal comma.
            Managers.Store.SC_BASE = float.Parse(JSONUtils.ToJSONString(json, "sc_b", "0"), CultureInfo.InvariantCulture);
        }

        if (json.HasField("sc_e"))
        {
            Managers.Store.SC_EXP = float.Parse(JSONUtils.ToJSONString(json, "sc_e", "0"), CultureInfo.InvariantCulture);
        }

        if (json.HasField("hc_f"))
        {
            Managers.Store.HC_FREE = float.Parse(JSONUtils.ToJSONString(json, "hc_f", "0"), CultureInfo.InvariantCulture);
        }

        if (json.HasField("hc_ph"))
        {
            Managers.Store.HC_PER_HOUR = float.Parse(JSONUtils.ToJSONString(json, "hc_ph", "0"), CultureInfo.InvariantCulture);
        }

        if (json.HasField("hc_e"))
        {
            Managers.Store.HC_EXP = float.Parse(JSONUtils.ToJSONString(json, "hc_e", "0"), CultureInfo.InvariantCulture);
        }

        // updateData runs before updateNotifications so that the deck manager has this reply's
        // cards before getCard is called. Fusion data and upgrade definitions from this reply were
        // already stored earlier in the constructor.
        if (Managers.IsReady)
        {
            updateData();

            updateNotifications();

            Managers.Analytics.CommonFields = commonFields;
        }
    }

    /// <summary>
    /// Does nothing when the reply had no task data, which leaves any scheduled notifications in
    /// place. Otherwise it clears them all and schedules one per running task, with the delay set
    /// to end time minus current game seconds. Example: a ForgeEndTime of 5000 at 4700 seconds
    /// gives a notification in 300 seconds. An index above 0 marks a running task. The generator
    /// notification is scheduled whenever task data exists.
    /// </summary>
    public void updateNotifications()
    {
        if (userTaskData != null)
        {
            Zaldatra.Utils.AppUtil.clearNotifications();

            if (userTaskData.ForgeItem > 0)
            {
                ServiceFusionData fusion = Managers.Fusion.getFusionByID(userTaskData.ForgeItem);
                Zaldatra.Utils.AppUtil.scheduleNotification("fusion", userTaskData.ForgeEndTime - Managers.GameTime.seconds, "Your " + fusion.Name + " fusion has completed!");
            }

            if (userTaskData.BaseUpgradeIndex > 0)
            {
                string upgradeName = Managers.Upgrade.getDefinition(userTaskData.BaseUpgradeIndex).Name;
                Zaldatra.Utils.AppUtil.scheduleNotification("research", userTaskData.BaseUpgradeEndTime - Managers.GameTime.seconds, "Your " + upgradeName + " research has completed.");
            }

            if (userTaskData.UnitUpgradeIndex > 0)
            {
                ServiceCardData uc = Managers.Deck.getCard(userTaskData.UnitUpgradeIndex);
                Tyrant.Data.Card card = Managers.Card.GetCardByID(uc.CardID);
                Zaldatra.Utils.AppUtil.scheduleNotification("unit_upgrade", userTaskData.UnitUpgradeEndTime - Managers.GameTime.seconds, "Your " + card.Name + " upgrade has completed.");
            }

            Zaldatra.Utils.AppUtil.scheduleNotification("generator", Managers.Upgrade.getTimeUntilBankIsFull(), "Your Generator is full.  Claim your credits!");
        }
    }

    /// <summary>
    /// Applies only the parts this reply carried, since each one is checked for null and untouched
    /// parts keep their manager state.
    /// </summary>
    public void updateData()
    {
        if (Decks != null)
        {
            Managers.Deck.UpdateDecks(Decks);
        }

        if (Cards != null)
        {
            Managers.Deck.UpdateInventory(Cards);
        }

        if (userTaskData != null)
        {
            Managers.Player.taskData = userTaskData;
        }

        if (Upgrades != null)
        {
            Managers.Upgrade.updateUpgradeData(Upgrades);
            // Broadcast after the manager update, so listeners read the new upgrade values.
            Messenger.Broadcast("UPGRADES_UPDATED");
        }

        if (Locations != null)
        {
            Managers.Mission.Locations = Locations;
        }

        if (CurrentCampaigns != null)
        {
            Managers.Mission.CurrentCampaigns = CurrentCampaigns;
        }

        if (collectedMoney > 0)
        {
            Messenger<int>.Broadcast("COLLECTED_MONEY", collectedMoney);
        }

        if (NewCards != null)
        {
            Messenger<List<ServiceCardData>>.Broadcast("NEW_UNITS_RECEIVED", NewCards);
        }
    }

    /// <summary>
    /// Builds T with its parameterless constructor and lets Map fill it. It returns null when the
    /// field is absent, so callers can tell an absent field from an empty one.
    /// </summary>
    T mapField<T>(JSONObject json, string field) where T : ServiceData, new()
    {
        if (json.HasField(field))
        {
            var m = new T();
            m.Map(json.GetField(field));
            return m;
        }

        return null;
    }

    public bool HasUserData
    {
        get { return userData != null; }
    }

    /// <summary>
    /// Requires both IDs to be positive; for example, a HostID of 0 gives false, and a null
    /// BattleData also gives false.
    /// </summary>
    public bool MatchFound
    {
        get { return this.BattleData != null && this.BattleData.HostID > 0 && this.BattleData.BattleID > 0; }
    }
}
