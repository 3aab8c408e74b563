/*
 * Shows a countdown for one timed task (repair, research, fusion, unit upgrade or scanner), its
 * current rush price and the player's WarBonds, and lets the player pay to finish the task.
 * setInfo stores the task type and its start and end times, then opens the popup, whose one-second
 * LocalTimer keeps calling onUpdateTime to redraw the bar and price. onRushTapped works out the
 * price again at tap time and either calls the manager's rush method for the stored type or
 * broadcasts how much currency is missing.
 */
using UnityEngine;

public class SpeedUpPopup : Popup
{
    /// <summary>
    /// Task types passed to setInfo; onRushTapped switches on them to choose which manager does the
    /// rush.
    /// </summary>
    public const int SPEED_UP_REPAIR = 1;
    public const int SPEED_UP_RESEARCH = 2;
    public const int SPEED_UP_FUSION = 3;
    public const int SPEED_UP_UNIT_UPGRADE = 4;
    public const int SPEED_UP_SCANNER = 5;
    
    public tk2dTextMesh descLabel;
    public tk2dTextMesh objectLabel;
    public tk2dTextMesh costLabel;
    public ProgressBar timeBar;
    public tk2dTextMesh hardCurrencyLabel;
    protected int type;
    protected long startTime;
    protected long endTime;

    protected LocalTimer timer;
    
    private void Start()
    {
        if (timer == null)
        {
            timer = gameObject.AddComponent<LocalTimer>();
            timer.Interval = 1f;
            timer.NotifyMethod = "onUpdateTime";
        }
    }

    /// <summary>
    /// Creating the timer here covers the case where OpenPopup runs before Unity has called Start
    /// on this component.
    /// </summary>
    public override void OpenPopup()
    {
        if (timer == null)
        {
            Start();
        }
        base.OpenPopup();
        timer.StartTimer();        
    }
    
    public override void ClosePopup()
    {
        base.ClosePopup();
        timer.StopTimer();
    }
    
    public void setInfo(int type, string text, string objectName, long startTime, long endTime)
    {
        // The fields are stored before OpenPopup and onUpdateTime because both the price and the
        // bar are computed from them.
        this.startTime = startTime;
        this.endTime = endTime;
        this.type = type;
        
        descLabel.text = "" + text;
        objectLabel.text = "" + objectName;
        hardCurrencyLabel.text = "" + Managers.Player.WarBonds;
        OpenPopup();
        onUpdateTime();
    }
    
    private int getCost()
    {
        // Remaining seconds: an endTime of 1000 and a game time of 940 give 60, and the price is
        // looked up for that.
        int diff = (int)(endTime - Managers.GameTime.seconds);
        
        int cost = Managers.Store.getSpeedUpCost(diff);
        
        return cost;
    }
    
    public void onRushTapped()
    {
        // Calculate the cost
        int cost = getCost();
        
        // Check if the player has enough hard currency
        if (Managers.Player.WarBonds >= cost)
        {
            // Based on the type of speed up...
            // Rush with the correct Rush method
            switch (type)
            {
                case SPEED_UP_REPAIR:
                Managers.Deck.rushRepairs(Managers.Deck.CurrentDeckID);
                break;
                
                case SPEED_UP_RESEARCH:
                Managers.Upgrade.rushUpgrade();
                break;
                
                case SPEED_UP_FUSION:
                Managers.Store.rushForging();
                break;
                
                case SPEED_UP_UNIT_UPGRADE:
                Managers.Card.rushUpgrading();
                break;
                
                case SPEED_UP_SCANNER:
                Managers.Player.rushStamina();
                break;
            }
            // The popup closes even when type matches no case, and then nothing is rushed.
            ClosePopup();
        }
        else    // The player doesnt have enough hard currency.
        {
            // Sends the shortfall, so a price of 15 with 10 WarBonds broadcasts 5.
            Messenger<int>.Broadcast("PREMIUM_CURRENCY_REQUESTED", cost - Managers.Player.WarBonds);
        }
    }

    public void onUpdateTime()
    {
        int cost = getCost();
        costLabel.text = "" + cost;
     
        // The bar shows elapsed time over total time: start 0, end 100 and now 40 give 40 of 100,
        // and 60 seconds go to TimeConcise.
        timeBar.SetValue((int)(Managers.GameTime.seconds - startTime), (int)(endTime - startTime));
        timeBar.SetText("" + FormatUtils.TimeConcise((int)(endTime - Managers.GameTime.seconds)) + " left");
    }
}
