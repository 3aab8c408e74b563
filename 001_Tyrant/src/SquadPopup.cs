/*
 * Runs the squad screen for one deck, whose id in deck_id is the state the rest of the screen keys
 * on; SquadBox reads it through getDeckID to pick its highlight. While enabled, the popup listens
 * for DECK_UPDATED and SQUAD_SELECTED and runs a one-second timer that redraws the repair
 * countdown and the rush price. Refresh reloads the title, squad slots, reserves and deck list
 * from deck_id, so each change to deck_id is followed by Refresh. Deploying needs at least one
 * unit and makes the deck active before moving to the map.
 */
using UnityEngine;

public class SquadPopup : Popup
{
    public HomeBaseController controller;
    public UnitGrid unitGrid;
    public SquadGrid squadGrid;
    public UnitGrid reservesGrid;
    public ProgressBar repairTime;
    public tk2dButton squadButton;
    public GameObject rushWidget;
    public GameObject reservesPanel;
    public SquadBox currentSquadBox;
    public tk2dTextMesh rushCostLabel;
    public tk2dSprite rushCostIcon;
    public UnitInfoThumbnail commanderThumbnail;
    public Popup commanderPopup;
    
    private LocalTimer timer;
    private int deck_id = 1;
    
    private void OnEnable()
    {
        // Synced to the manager's current deck before Refresh reads it.
        deck_id = Managers.Deck.CurrentDeckID;
        
        Messenger.AddListener("DECK_UPDATED", onDeckUpdated);
        Messenger<ServiceDeckData>.AddListener("SQUAD_SELECTED", onSquadSelected);
        FingerGestures.OnFingerTap += FingerGestures_OnFingerTap;
        
        if (timer == null)
        {
            timer = gameObject.AddComponent<LocalTimer>();
            timer.Interval = 1f;
            timer.NotifyMethod = "onUpdateTime";
        }
        
        timer.StartTimer();
        
        Refresh();
    }
    
    private void OnDisable()
    {
        // The timer is created on the first OnEnable, so a non-null timer means the listeners were
        // added there.
        if (timer != null)
        {
            Messenger.RemoveListener("DECK_UPDATED", onDeckUpdated);
            Messenger<ServiceDeckData>.RemoveListener("SQUAD_SELECTED", onSquadSelected);
            FingerGestures.OnFingerTap -= FingerGestures_OnFingerTap;
            timer.StopTimer();
        }
    }
    
    public override void onShow()
    {
        controller.setHeliVisible(false);
    }
    
    public override void onHide()
    {
        controller.setHeliVisible(true);
    }

    public override void OpenPopup()
    {
        // Each open starts from the manager's current deck.
        deck_id = Managers.Deck.CurrentDeckID;
        Refresh();
        // Opens with the reserves panel shown and the squad list hidden.
        setSquadMode(false);
        base.OpenPopup();
        squadGrid.ForceUpdate();
        unitGrid.ForceUpdate();
        // Tells the tutorial the squad popup opened with "1"; ClosePopup sends "0".
        Managers.Tutorial.SendEvent("popup", "squad", "1");
        Managers.Deck.recordNumCardsInDeck();
    }
    
    public void Refresh()
    {
        // deck.Name is read directly, so deck_id must name an existing deck.
        ServiceDeckData deck = Managers.Deck.GetDeckByID(deck_id);
        
        currentSquadBox.UpdateElement(0, deck);
        setTitle(deck.Name);
        reservesGrid.LoadInventory();
        unitGrid.LoadSquad(deck_id);
        squadGrid.LoadDecks();
        
        commanderThumbnail.LoadCard(new ServiceCardData(1001));
        
        if (reservesGrid != null)
        {
            reservesGrid.LoadInventory();
        }
        
        onUpdateTime();
    }
    
    public void onUpdateTime()
    {
        ServiceDeckData deck = Managers.Deck.GetDeckByID(deck_id);
        // Seconds of repair left: start 100, end 400 and game time 250 give 150, and the bar then
        // shows 150 of 300, the time remaining.
        int diff = (int)(deck.RepairEndTime - Managers.GameTime.seconds);
        
        if (diff > 0)
        {
            repairTime.gameObject.SetActive(true);
            repairTime.SetValue(diff, (int)(deck.RepairEndTime - deck.RepairStartTime));
            repairTime.SetText("Repairing: " + FormatUtils.TimeFull(diff));
            // While the deck is repairing, the deploy button is hidden and the rush widget takes
            // its place.
            squadButton.gameObject.SetActive(false);
            rushWidget.SetActive(true);
            
            int cost = Managers.Store.getSpeedUpCost(diff);
            
            // The label is only updated for a non-negative price; otherwise it keeps its last
            // text.
            if (cost >= 0)
            {
                rushCostLabel.text = "" + cost;
                rushCostIcon.gameObject.SetActive(true);
            }
        }
        else
        {
            repairTime.gameObject.SetActive(false);
            squadButton.gameObject.SetActive(true);
            rushWidget.SetActive(false);
        }
    }
    
    public void onDeployTapped()
    {
        int numCardsInDeck = Managers.Deck.getNumDeckCards(deck_id);
        
        // An empty squad cannot be deployed; the message is shown and the popup stays open.
        if (numCardsInDeck < 1)
        {
            Managers.ScreenMgr.Say("You must have at least one unit in your squad to deploy it.");
            return;
        }
        
        ClosePopup();
        Managers.Deck.SetActiveDeck(deck_id);
        Managers.ScreenMgr.NavigateTo(TScreen.Map);
    }
    
    public void onUpgradeTapped()
    {
        controller.onTapUpgradeHeli(4);
    }
    
    public void onDeckUpdated()
    {
        Refresh();
    }
    
    public void onSquadSelected(ServiceDeckData deck)
    {
        if (deck != null)
        {
            // A null deck or the reserves entry (DeckID 0) only closes the squad list; a real
            // squad also becomes the manager's active deck at once.
            if (deck.DeckID > 0)  // A squad was chosen.
            {
                deck_id = deck.DeckID;
                Managers.Deck.SetActiveDeck(deck_id);
                Refresh();
                squadGrid.ForceUpdate();
            }
        }
        
        // Runs for every selection and switches back to the reserves panel.
        setSquadMode(false);
    }
    
    public int getDeckID()
    {
        return deck_id;
    }
    
    public void setSquadMode(bool isEnabled)
    {
        // The squad list and the reserves panel are shown one at a time, never both.
        squadGrid.gameObject.SetActive(isEnabled);
        reservesPanel.gameObject.SetActive(!isEnabled);
    }
    
    public override void ClosePopup()
    {
        Managers.Tutorial.SendEvent("popup", "squad", "0");
        base.ClosePopup();
    }
    
    public void onRushTapped()
    {
        // Uses the deck on screen rather than reading the manager's current deck.
        Managers.Deck.rushRepairs(deck_id);
    }
    
    public void onOpenSquadList()
    {
        setSquadMode(true);
    }
    
    protected void FingerGestures_OnFingerTap(int fingerIndex, Vector2 fingerPos)
    {
    }
    
    public void onAddUnit(UnitInfoThumbnail thumb)
    {
        // Adds the dropped unit to the shown deck at the slot the thumbnail reports.
        Managers.Deck.AddCardToDeck(deck_id, thumb.getUnitIndex(), thumb.getSlotID());
    }
    
    public void onRemoveUnit(UnitInfoThumbnail thumb)
    {
        // Removal goes by unit index alone, with no deck id.
        Managers.Deck.RemoveCardFromDeck(thumb.getUnitIndex());
    }
    
    public void onCommanderTapped()
    {
        commanderPopup.OpenPopup();
    }
}
