/*
 * Exercises the screen manager's popup handling on the shared booted game. This covers opening and
 * closing across the modal and normal stacks with their depths and shadow, the dialog line shown
 * by Say, the single fading notification, and input locking that spares given subtrees. Each test
 * starts with Game.Ready and puts back what it changed in a finally block, because the screen
 * manager stays alive across tests.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PopupTests
{
	/// <summary>
	/// Built with no parent. IsModal picks the stack, and priority is compared when another popup
	/// opens.
	/// </summary>
	static Popup Make(string name, int priority, bool modal)
	{
		Popup p = Host.Blank<Popup>(name, null);
		p.priority = priority;
		p.IsModal = modal;
		return p;
	}

	[Fact]
	public void OpenAndCloseKeepTheModalAndNormalStacks()
	{
		Game.Ready();
		ScreenManager sm = Managers.ScreenMgr;
		Popup plain = Make("TestPlain", 1, false), a = Make("TestA", 1, true), b = Make("TestB", 1, true), low = Make("TestLow", 0, true);
		try
		{
			sm.Open(plain);
			Assert.True(plain.isShowing() && plain.gameObject.activeSelf);
			Assert.Equal(-1000f, plain.transform.position.z);
			// Ten frames let the shadow settle; a normal popup alone gets none.
			Game.Frames(10);
			Assert.False(sm.ShadowBG.gameObject.activeSelf);

			sm.Open(a);
			sm.Open(b);
			// Opening a modal hides everything beneath it but keeps it open.
			Assert.True(plain.isOpen() && !plain.isShowing());
			Assert.True(a.isOpen() && !a.isShowing());
			Assert.True(b.isShowing());
			// A normal popup sits at z -1000, and each modal goes 500 further: a at -1500, b at
			// -2000. The topmost layer is the next step, -2500.
			Assert.Equal(-1500f, a.transform.position.z);
			Assert.Equal(-2000f, b.transform.position.z);
			Assert.Equal(-2500, sm.GetTopmostLayer());
			Game.Frames(10);
			Assert.True(sm.ShadowBG.gameObject.activeSelf);

			// Opening the shown popup again only refreshes it.
			sm.Open(b);
			Assert.Equal(-2000f, b.transform.position.z);

			// Only the active popup closes.
			sm.Close(a);
			// Neither a, which sits under b, nor null is the active popup, so both calls leave the
			// stacks as they were.
			sm.Close(null);
			Assert.True(b.isShowing() && a.isOpen());

			sm.Close(b);
			Assert.False(b.isOpen() || b.gameObject.activeSelf);
			Assert.True(a.isShowing());
			Game.Frames(10);
			Assert.True(sm.ShadowBG.gameObject.activeSelf);

			// The last modal closed: the normal popup comes back and the shadow goes.
			sm.Close(a);
			Assert.True(plain.isShowing());
			Assert.Equal(-1000f, plain.transform.position.z);
			// The shadow fades out rather than vanishing at once, so the test waits for it.
			Game.Until(() => !sm.ShadowBG.gameObject.activeSelf);

			// A lower priority takes every higher one off the stacks before it shows.
			sm.Open(a);
			sm.Open(low);
			Assert.False(a.isOpen() || a.gameObject.activeSelf);
			Assert.True(low.isShowing());
			// low takes the base depth, -1000, as the only open popup.
			Assert.Equal(-1000f, low.transform.position.z);
			sm.Close(low);
			Assert.False(sm.IsPopupOpen);
			// With nothing open, the topmost layer falls back to the base of -1000.
			Assert.Equal(-1000, sm.GetTopmostLayer());
		}
		finally
		{
			// Both stacks are emptied before the popups are destroyed, so later tests start with
			// nothing open.
			while (sm.IsPopupOpen)
				sm.CloseActivePopup();
			foreach (Popup p in new Popup[] { plain, a, b, low })
				UnityEngine.Object.Destroy(p.gameObject);
		}
	}

	[Fact]
	public void SayShowsOneDialogLineOnlyWithAnInfoPopup()
	{
		Game.Ready();
		ScreenManager sm = Managers.ScreenMgr;
		DialogPopup dialog = sm.DialogPopup;
		Popup info = sm.DefaultInfoPopup;
		try
		{
			// Without a default info popup, Say opens nothing.
			sm.DefaultInfoPopup = null;
			sm.Say("nothing");
			Assert.False(sm.IsPopupOpen);
			sm.DefaultInfoPopup = info;

			sm.Say("Title", "Test line", () => { });
			Assert.True(sm.IsPopupOpen && dialog.isShowing());
			Assert.Equal("Test line", dialog.messageLabel.text);
			// The portrait comes from the game, not from the call's arguments.
			Assert.Equal("elia", dialog.portrait.spriteName);

			// One tap after the single line closes the dialog and leaves no popup open.
			dialog.onTapNext();
			Assert.False(sm.IsPopupOpen || dialog.gameObject.activeSelf);
		}
		finally
		{
			// Put back in finally because every later test shares this manager.
			sm.DefaultInfoPopup = info;
		}
	}

	[Fact]
	public void NotifyShowsOneNotificationThatFadesAway()
	{
		Game.Ready();
		ScreenManager sm = Managers.ScreenMgr;
		// Counts the live notification objects in the whole scene.
		Func<NotificationDisplay[]> shown = () => (NotificationDisplay[])UnityEngine.Object.FindObjectsOfType(typeof(NotificationDisplay));

		sm.Notify("first");
		Game.Frames(1);
		// Only one display remains after the second call, and it shows the newer text.
		sm.Notify("second");
		Game.Frames(1);
		NotificationDisplay[] all = shown();
		Assert.Single(all);
		Assert.Equal("second", all[0].label.text);
		// The notification is centred on screen at z -1250, between the normal depth of -1000 and
		// the first modal's -1500.
		Assert.Equal(new Vector3(sm.ScreenWidth / 2, sm.ScreenHeight / 2, -1250), all[0].transform.position);

		// Still present after 20 frames, and gone within five wall-clock seconds.
		Game.Frames(20);
		Assert.Single(shown());
		Game.Until(() => shown().Length == 0, 5);

		sm.Notify("third");
		Game.Frames(1);
		Assert.Equal("third", shown()[0].label.text);
		Game.Until(() => shown().Length == 0, 5);
	}

	[Fact]
	public void LockUISwitchesTheSceneInputOffExceptUnderTheGivenObjects()
	{
		Game.Ready();
		ScreenManager sm = Managers.ScreenMgr;
		GameObject scene = Host.Named("TestScene", null), spared = Host.Named("TestSpared", scene);
		tk2dButton button = Host.Named("Button", scene).AddComponent<tk2dButton>();
		button.targetObject = scene;
		button.messageName = "Tapped";
		SwipeElement swipe = Host.Named("Swipe", scene).AddComponent<SwipeElement>();
		UnitInfoThumbnail thumb = Host.Named("Thumb", scene).AddComponent<UnitInfoThumbnail>();
		tk2dButton button2 = Host.Named("Button2", spared).AddComponent<tk2dButton>();
		SwipeElement swipe2 = Host.Named("Swipe2", spared).AddComponent<SwipeElement>();
		UnitInfoThumbnail thumb2 = Host.Named("Thumb2", spared).AddComponent<UnitInfoThumbnail>();
		try
		{
			// The null entry in the spared list is skipped. Passing no list at all throws, as the
			// last assertion checks.
			sm.LockUI(new List<GameObject> { null, spared });
			Assert.True(sm.IsUILocked);
			// Press returns false while the UI is locked.
			Assert.False(button.Press());
			Assert.False(button.enabled || swipe.buttonEnabled || thumb.enabled);
			// A locked thumbnail ignores the drag and keeps unit scale. The spared one changes
			// scale, and its drag is stopped before the UI is unlocked.
			thumb.onStartDrag();
			Assert.Equal(Vector3.one, thumb.transform.localScale);
			Assert.True(button2.enabled && swipe2.buttonEnabled && thumb2.enabled);
			thumb2.onStartDrag();
			Assert.NotEqual(Vector3.one, thumb2.transform.localScale);
			thumb2.onStopDrag();

			sm.UnlockUI();
			Assert.False(sm.IsUILocked);
			Assert.True(button.enabled && swipe.buttonEnabled && thumb.enabled);
			thumb.onStartDrag();
			Assert.NotEqual(Vector3.one, thumb.transform.localScale);
			thumb.onStopDrag();

			Assert.Throws<NullReferenceException>(() => sm.LockUI(null));
		}
		finally
		{
			// Unlocked again here so that a failed assertion never leaves the shared manager
			// locked.
			sm.UnlockUI();
			UnityEngine.Object.Destroy(scene);
		}
	}
}
