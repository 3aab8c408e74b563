/*
 * Loads the static card, card set, skill type and unit type tables from the card XML text held by
 * the data manager and answers lookups on them. Startup runs LoadData as a coroutine that parses
 * one table per frame and then marks the manager Started, so lookups made before then find no
 * cards. Most getters go through GetCardByID and Card.getLevel and fall back to null, zero, an
 * empty string or a placeholder when a card, level or skill is missing. It also reads upgrade
 * timers from the player's task data and sends the rush request.
 */
using Tyrant.Data;
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tyrant.Utils;

/// <summary>
/// Card manager.  Used to handle all static card data.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Card Manager")]
public class CardManager : GameManager
{
    #region static datasets
    /// <summary>
    /// Filled by LoadData; each stays null until its step has run, and becomes an empty list if the
    /// provider returns null.
    /// </summary>
    List<Card> _Cards;
    List<CardSet> _CardSets;
    List<SkillType> _SkillTypes;
    List<UnitType> _UnitTypes;

    StaticDataProvider<Card, CardMapper> _CardDS;
    StaticDataProvider<CardSet, CardSetMapper> _CardSetDS;
    StaticDataProvider<SkillType, SkillTypeMapper> _SkillTypeDS;
    StaticDataProvider<UnitType, UnitTypeMapper> _UnitTypeDS;
    StaticDataProvider<CardLevel, CardLevelMapper> _CardLevelDS;
    #endregion

    public override void Startup()
    {
        StartCoroutine(LoadData(Managers.Data.CardsData, OnDataLoaded));
    }

    public override void Shutdown()
    {
        _status = TManagerStatus.Shutdown;
    }

    private IEnumerator LoadData(string cardData, System.Action callback)
    {
        Debug.Log("card data starting to load...");

        // Each yield waits one frame, spreading the parsing of the tables across frames instead of
        // one long stall.
        yield return 0;

        _SkillTypeDS = new StaticDataProvider<SkillType,SkillTypeMapper>(cardData);
        _SkillTypes = _SkillTypeDS.SelectAll() ?? new List<SkillType>();

        yield return 0;

        _CardDS = new StaticDataProvider<Card,CardMapper>(cardData);
        _Cards = _CardDS.SelectAll() ?? new List<Card>();

        yield return 0;

        _CardSetDS = new StaticDataProvider<CardSet,CardSetMapper>(cardData);
        _CardSets = _CardSetDS.SelectAll() ?? new List<CardSet>();

        yield return 0;

        _UnitTypeDS = new StaticDataProvider<UnitType,UnitTypeMapper>(cardData);
        _UnitTypes = _UnitTypeDS.SelectAll() ?? new List<UnitType>();

        yield return 0;

        yield return 0;

        callback();
    }

    void OnDataLoaded()
    {
        Debug.Log("cards loaded");
        _status = TManagerStatus.Started;
    }

    public List<Card> GetAllCards()
    {
        return _Cards ?? new List<Card>();
    }

    /// <summary>
    /// Scans the loaded card list first and only asks the card provider when no entry matches;
    /// returns null while the list has not been filled.
    /// </summary>
    public Card GetCardByID(int cardID)
    {
        if(_Cards == null) return null;

        foreach(var card in _Cards)
        {
            if(cardID == card.ID) return card;
        }
        return _CardDS.FindByID(cardID);
    }

    public CardLevelStats GetCardStats(int cardID, int level)
    {
        Card card = GetCardByID(cardID);

        if(card == null) return null;

        return card.getLevel(level);
    }

    public int getSkillOrder(string skillTypeID)
    {
        var skill = GetSkillTypeByID(skillTypeID);

        if(skill == null) return -1;

        return skill.Order;
    }

    public SkillType GetSkillTypeByID(string skillTypeID)
    {
        return
            (_SkillTypes)
            .FirstOrDefault(st => st.SkillTypeID == skillTypeID);
    }

    public UnitType GetUnitTypeByID(int unitTypeID)
    {
        return _UnitTypeDS.FindByID(unitTypeID);
    }

    /// <summary>
    /// Expands inventory records into Card references. With ignoreInventory each known card appears
    /// once if its quantity is positive; otherwise it appears quantity times, so a record with
    /// CardID 5 and Quantity 3 yields the same Card instance three times. Unknown ids and
    /// quantities of zero or less add nothing.
    /// </summary>
    public List<Card> BuildFromCardData(List<ServiceCardData> cardDataList, bool ignoreInventory)
    {
        var cards = new List<Card>();

        foreach (ServiceCardData cardData in cardDataList)
        {
            var card = GetCardByID(cardData.CardID);
            if (card != null)
            {
                if (ignoreInventory && cardData.Quantity > 0)
                {
                    cards.Add(card);
                }
                else
                {
                    for (int i = 0; i < cardData.Quantity; ++i)
                    {
                        cards.Add(card);
                    }
                }
            }
        }

        return cards;
    }

    public CardSkill getCardSkill(int cardID, string skillID, int level)
    {   
        var card = GetCardByID(cardID);

        if(card == null) return null;

        var cl = card.getLevel(level);

        if(cl == null) return null;

        return
            (cl.Skills)
            .FirstOrDefault(cs => cs.SkillID == skillID);

    }

    /// <summary>
    /// Builds the label from the skill type named by the card skill's S field, not from skillID,
    /// followed by its X value when positive; for a skill type named Armor with X 2 the result is
    /// Armor2, and with X 0 it is just Armor.
    /// </summary>
    public string getSkillDisplay(int cardID, string skillID, int level)
    {
        var card = GetCardByID(cardID);
        var skillType = GetSkillTypeByID(skillID);

        if (card == null || skillType == null)
        {
            Debug.LogError("unknown card and skill display. card id: " + cardID + ", skill id: " + skillID);
            return string.Empty;
        }

        var cl = card.getLevel(level);

        if (cl == null) return string.Empty;

        CardSkill cardSkill =
            (cl.Skills)
            .FirstOrDefault(cs => cs.SkillID == skillID);

        if (cardSkill == null) return string.Empty;

        string skillName = string.Empty;
        if (cardSkill.S != null)
        {
            SkillType skillTypeAux = GetSkillTypeByID(cardSkill.S);
            if (skillTypeAux)
                skillName = skillTypeAux.Name;
        }

        double xValue = cardSkill.X;

        return string.Format("{0}{1}", skillName, (xValue > 0 ? xValue.ToString() : string.Empty));
    }

    public string getSkillName(string skillID)
    {
        string skillName = "???";
        
        var skillType = GetSkillTypeByID(skillID);
        if (skillType == null) return skillName;
        return skillType.Name;
    }

    public string getCardSkillName(CardSkill cardSkill)
    {
        string skillName = getSkillName(cardSkill.SkillID);

        return skillName;
    }

    public string getSkillIcon(string skillID)
    {
        var skillType = GetSkillTypeByID(skillID);
        if (skillType == null) return string.Empty;
        return skillType.Icon;
    }

    /// <summary>
    /// Ids of zero or below are never visible and skip the set lookup.
    /// </summary>
    public bool IsVisibleSet(int setID)
    {
        return setID > 0 ? _CardSetDS.FindByID(setID).Visible : false;
    }

    public int getCardSkillValue(int card_id, int level, string skill_id)
    {
        var card = GetCardByID(card_id);

        if(card == null) return 0;

        var cl = card.getLevel(level);

        if(cl == null) return 0;

        CardSkill cardSkill =
            (cl.Skills)
            .FirstOrDefault(cs => cs.SkillID == skill_id);

        if (cardSkill == null) return 0;

        // The cast truncates, so an X of 2.7 reports 2.
        return (int)cardSkill.X;
    }

    public int getCardAttack(int card_id, int level)
    {
        var cl = GetCardStats(card_id, level);

        if (cl != null) return cl.Attack;

        return 0;
    }

    public int getCardRarity(int card_id)
    {
        var card = GetCardByID(card_id);
        
        if(card) return card.Rarity;
        // A missing card reports rarity 1 rather than 0.
        return 1;
    }

    public int getCardFusion(int card_id)
    {
        var card = GetCardByID(card_id);

        if (card) return card.Fusion;
        return 0;
    }

    public int getCardHealth(int card_id, int level)
    {
        var cl = GetCardStats(card_id, level);
        if (cl != null) return cl.Health;

        return 0;
    }

    public string getCardName(int card_id)
    {
        var card = GetCardByID(card_id);
        if (card) return card.Name;
        return string.Empty;
    }

    public int getMaxLevel(int card_id)
    {
        var card = GetCardByID(card_id);
        if (card) return card.maxLevel;

        return 0;
    }

    public int getCardCost(int card_id,int level)
    {
        var cl = GetCardStats(card_id,level);
        if (cl != null) return cl.Cost;

        return 0;
    }

    public string getCardPicture(int card_id)
    {
        var card = GetCardByID(card_id);

        if (card) return card.Picture;
        return string.Empty;
    }

    public string getCardMesh(int card_id)
    {
        var card = GetCardByID(card_id);

        if (card && !string.IsNullOrEmpty(card.MeshName)) return card.MeshName;
        Debug.LogWarning("Cannot find mesh for card=" + card_id);

        // An unknown card, or one without a mesh name, falls back to this default mesh.
        return "ranger_desert";
    }

    public GameObject instantiateMesh(int card_id)
    {
        string meshName = getCardMesh(card_id);
        return instantiateMesh(meshName);
    }

    public GameObject instantiateMesh(string meshName)
    {
        Debug.Log("Loading mesh: " + meshName);

        // The second path is given to the mesh pool as the fallback resource when the named unit
        // cannot be loaded.
        var cardPrefab = Managers.meshPool.getMeshResource("Units/" + meshName, "Units/ranger");

        if (cardPrefab == null)
        {
            Debug.Log("Mesh " + meshName + " is broken.");
        }

        var obj = (GameObject)Instantiate(cardPrefab);

        return obj;
    }

    /// <summary>
    /// Remembers the result of the previous isUpgrading call so the end of an upgrade can be
    /// detected as a change.
    /// </summary>
    bool wasUpgrading;
    /// <summary>
    /// Reports whether a unit upgrade is running, taken as an upgrade index above zero. When a call
    /// sees false after the previous call saw true, it sends the tutorial upgradeCardFinished event
    /// once; the event fires only if something polls this method across the change.
    /// </summary>
    public bool isUpgrading()
    {
        bool currentlyUpgrading = getUpgradingIndex() > 0;
        if (wasUpgrading && !currentlyUpgrading)
        {
            Managers.Tutorial.SendEvent("upgradeCardFinished", "1");
        }
        wasUpgrading = currentlyUpgrading;

        return currentlyUpgrading;
    }

    public int getUpgradingIndex()
    {
        var taskData = Managers.Player.taskData;

        return taskData.UnitUpgradeIndex;
    }

    public long getUpgradeEndTime()
    {
        var taskData = Managers.Player.taskData;

        return taskData.UnitUpgradeEndTime;
    }

    public long getUpgradeStartTime()
    {
        var taskData = Managers.Player.taskData;

        return taskData.UnitUpgradeStartTime;
    }

    /// <summary>
    /// onRush ignores the response, so this call itself updates no local state.
    /// </summary>
    public void rushUpgrading()
    {
        StartCoroutine(Service.rushUpgrading(onRush));
    }

    protected void onRush(APIResponse response)
    {

    }
}
