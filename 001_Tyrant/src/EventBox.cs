/*
 * Swipe-grid row for one timed event. UpdateElement shows the event's icon and name, highlights
 * the frame when the event is the one selected in the event popup, and shows the time left both as
 * text and as a progress bar. Tapping the row sends the event to the popup.
 */
using UnityEngine;
using Tyrant.Utils;

public class EventBox : SwipeElement
{
    public tk2dSprite icon;
    public tk2dTextMesh nameLabel;
    public tk2dTextMesh timeLeftLabel;
    public NewEventPopup eventPopup;
    public ProgressBar progressBar;

    private ServiceEventData eventData;

    public override void UpdateElement(int index, DataObject data)
    {
        _index = index;
        eventData = data as ServiceEventData;
        Managers.Sprite.SwapSprite(icon, TSprite.UI, getIcon());

        tk2dSlicedSprite spriteComponent = GetComponent<tk2dSlicedSprite>();
        if (spriteComponent != null)
        {
            // Choosing the frame sprite depends on the popup's current selection, so the row shows
            // the right highlight only after it is updated again.
            if (eventPopup.getSelectedEvent() == eventData.EventID)
            {
                Managers.Sprite.SwapSprite(spriteComponent, TSprite.UI, "selected_Frame");
            }
            else
            {
                Managers.Sprite.SwapSprite(spriteComponent, TSprite.UI, "reg_frame");
            }
            // Rebuilds the sliced sprite after the sprite swap.
            spriteComponent.Build();
        }
        nameLabel.text = eventData.Name;
        // For example, with start 1000, end 4600 and now 2800, timeLeft is 1800 and overallTime is
        // 3600, so the bar shows 1800 of 3600.
        int timeLeft = (int)(eventData.EndTime - Managers.GameTime.seconds);
        int overallTime = (int)(eventData.EndTime - eventData.StartTime);
        timeLeftLabel.text = FormatUtils.TimeDigital(timeLeft);
        progressBar.SetValue(overallTime - timeLeft, overallTime);
    }

    private string getIcon()
    {
        return eventData.Icon;
    }

    public void OnTappedButton()
    {
        eventPopup.Refresh(eventData);
    }
}
