/*
 * Holds the event list the server sends and, on each update, broadcasts SPECIAL_EVENT_AVAILABLE
 * for every event running at the current game time that has not yet been announced. The announced
 * list is kept across updates.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the server's active events and announces each running event once.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Events Manager")]
public class EventsManager : GameManager
{
	public List<ServiceEventData> ActiveEvents { get; protected set; }
	/// <summary>
	/// Matched by EventID, so an event resent with the same ID is not announced again.
	/// </summary>
	protected List<ServiceEventData> _announced = new List<ServiceEventData>();

	public override void Startup()
	{
		if (ActiveEvents == null) ActiveEvents = new List<ServiceEventData>();
		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	public void setActiveEvents(List<ServiceEventData> events)
	{
		ActiveEvents = events;

		long now = Managers.GameTime.seconds;
		foreach (ServiceEventData e in events)
		{
			// The end is exclusive. For example, StartTime 100 and EndTime 200 count as running at
			// now 199 but not at now 200.
			if (e.StartTime <= now && now < e.EndTime && !_announced.Exists(a => a.EventID == e.EventID))
			{
				_announced.Add(e);
				Messenger<string>.Broadcast("SPECIAL_EVENT_AVAILABLE", string.IsNullOrEmpty(e.Banner) ? e.Name : e.Banner);
			}
		}
	}
}
