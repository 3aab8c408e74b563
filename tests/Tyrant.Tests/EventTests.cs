/*
 * Checks that server events reach the events manager. It then fills a hand-built NewEventPopup
 * with those events plus one made in the test, and reads back each box's labels, progress and
 * selection frame. A tap on a box must select its event in the popup and move the selected frame
 * to that box.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EventTests
{
	[Fact]
	public void ServerEventsShowTimeLeftAndATapOpensTheEvent()
	{
		Game.Ready();
		// active_events from the server reached the events manager.
		ServiceEventData offensive = Managers.Events.ActiveEvents.Find(e => e.EventID == 1);
		Assert.NotNull(offensive);
		Assert.Equal("Weekend Offensive", offensive.Name);
		// 604800 seconds is seven days.
		Assert.Equal(604800, offensive.EndTime - offensive.StartTime);

		// The popup as its prefab holds it: a grid of EventBoxes wired to the popup.
		NewEventPopup popup = Host.Blank<NewEventPopup>("NewEventPopup", null);
		EventBox template = Host.Blank<EventBox>("EventBox", popup.gameObject);
		template.gameObject.AddComponent<tk2dSlicedSprite>();
		template.eventPopup = popup;
		template.gameObject.SetActive(false);
		popup.eventGrid.Template = template;
		popup.eventGrid.Columns = 4;
		popup.eventGrid.SideColumns = 0;
		try
		{
			long now = Managers.GameTime.seconds;
			// Started 600 seconds ago and ending in 3000, the event spans 3600 seconds. 3000
			// seconds left shows as "50:00", and 600 of 3600 seconds gone is the expected fill.
			ServiceEventData own = new ServiceEventData { EventID = 9, Name = "Night Raid", Icon = "event_raid", StartTime = now - 600, EndTime = now + 3000 };
			List<ServiceEventData> events = new List<ServiceEventData>(Managers.Events.ActiveEvents);
			events.Add(own);
			popup.OpenPopup(events);

			List<EventBox> boxes = new List<EventBox>(popup.eventGrid.GetComponentsInChildren<EventBox>());
			Assert.Equal(events.Count, boxes.Count);
			EventBox ownBox = boxes.Find(b => b.nameLabel.text == "Night Raid");
			EventBox serverBox = boxes.Find(b => b.nameLabel.text == "Weekend Offensive");
			Assert.Equal(FormatUtils.TimeDigital(offensive.EndTime - Managers.GameTime.seconds), serverBox.timeLeftLabel.text);
			Assert.Equal("50:00", ownBox.timeLeftLabel.text);
			Assert.Equal("event_raid", ownBox.icon.spriteName);
			Game.Frames(30);
			Assert.Equal(600f / 3600f, ownBox.progressBar.Fill.scale.x, 2);
			// Before any tap, the Weekend Offensive box carries the selected frame and the test's
			// own box the regular one.
			Assert.Equal("selected_Frame", serverBox.GetComponent<tk2dSlicedSprite>().spriteName);
			Assert.Equal("reg_frame", ownBox.GetComponent<tk2dSlicedSprite>().spriteName);

			// Tapping a box opens the popup on its event.
			ownBox.OnTappedButton();
			Assert.Equal(9, popup.getSelectedEvent());
			Assert.Equal("Night Raid", popup.titleLabel.text);
			Assert.Equal("event_raid", popup.icon.spriteName);
			Assert.Equal("selected_Frame", ownBox.GetComponent<tk2dSlicedSprite>().spriteName);
			Assert.Equal("reg_frame", serverBox.GetComponent<tk2dSlicedSprite>().spriteName);
		}
		finally
		{
			popup.ClosePopup();
			Object.Destroy(popup.gameObject);
		}
	}
}
