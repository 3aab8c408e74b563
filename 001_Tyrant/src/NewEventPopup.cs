using UnityEngine;
using System.Collections.Generic;
using Tyrant.Utils;

/// <summary>
/// The running special events in a grid of EventBoxes; tapping one selects it and shows it here.
/// </summary>
public class NewEventPopup : Popup
{
	public SwipeGrid eventGrid;
	public tk2dSprite icon;

	protected ServiceEventData _selected;

	public void OpenPopup(List<ServiceEventData> events)
	{
		base.OpenPopup();
		eventGrid.RefreshData(DataObject.convertDataList<ServiceEventData>(events));
		if (events.Count > 0)
			Refresh(events[0]);
		eventGrid.ForceUpdate();
	}

	public int getSelectedEvent()
	{
		return _selected == null ? 0 : _selected.EventID;
	}

	/// <summary>
	/// Selects the event; the grid is redrawn so the boxes show which one is selected.
	/// </summary>
	public void Refresh(ServiceEventData e)
	{
		_selected = e;
		setTitle(e.Name);
		Managers.Sprite.SwapSprite(icon, TSprite.UI, e.Icon);
		eventGrid.ForceUpdate();
	}
}
