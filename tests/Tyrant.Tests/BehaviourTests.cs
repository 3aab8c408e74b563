/*
 * Drives single gameplay and UI components through stepped frames and faked input. Each test
 * checks what a component does to its transform, renderer, labels or callbacks. Make builds a
 * component under a switched-off holder, so its fields can be set before it wakes. Drop destroys
 * that holder and steps a frame, so the next test starts clean. Each test calls Game.Ready first,
 * then steps frames with Game.Frames or Game.Until before reading results. Tests that change
 * Time.timeScale or the faked pointer restore it in a finally block.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class BehaviourTests
{
	// A prefab's component: its fields are set while the object is inactive, then it wakes.
	private static T Make<T>(Action<T> setup = null) where T : Component
	{
		// The holder has no parent, and it is what Drop later destroys, taking the component with
		// it.
		GameObject holder = Host.Named("BehaviourTests " + typeof(T).Name, null);
		holder.SetActive(false);
		T c = Host.Blank<T>(typeof(T).Name, holder);
		// The holder is still off, so switching on the component's own object leaves it inactive
		// in the hierarchy. Setup therefore runs before the component wakes, which happens when
		// the holder is switched on below.
		c.gameObject.SetActive(true);
		if (setup != null) setup(c);
		holder.SetActive(true);
		return c;
	}

	private static void Drop(Component c)
	{
		// Components made by Make sit under a holder, so the holder is destroyed. An object
		// without a parent, such as the receiver further down, is destroyed itself.
		UnityEngine.Object.Destroy(c.transform.parent != null ? c.transform.parent.gameObject : c.gameObject);
		// Object.Destroy takes effect at the end of the frame, so one frame is stepped before the
		// caller goes on.
		Game.Frames(1);
	}

	// A box of 10 units straight ahead of the boot camera, 50 units away.
	private static BoxCollider Box(Component c)
	{
		c.transform.position = new Vector3(0, 0, 50);
		BoxCollider box = c.gameObject.AddComponent<BoxCollider>();
		box.size = new Vector3(10, 10, 10);
		return box;
	}

	private static void Near(Vector3 expected, Vector3 actual)
	{
		// Vectors count as equal when they are less than 0.01 apart. On failure the message prints
		// both.
		Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);
	}

	/// <summary>
	/// Taps and drags at this point are expected to hit the collider made by Box, while (5, 5)
	/// serves as a point that misses it.
	/// </summary>
	private static readonly Vector2 Centre = new Vector2(480, 320);

	[Fact]
	public void BarrelRollTurnsOnceAroundWhenItsColliderIsTapped()
	{
		Game.Ready();
		BarrelRoll roll = Make<BarrelRoll>();
		Box(roll);
		Vector3 up = roll.transform.up;

		// A tap off the collider must leave the roll still.
		FingerGestures.RaiseTap(new Vector2(5, 5));
		Game.Frames(3);
		Assert.True(Vector3.Angle(up, roll.transform.up) < 0.5f);

		FingerGestures.RaiseTap(Centre);
		Game.Frames(12);
		Assert.True(Vector3.Angle(up, roll.transform.up) > 90f);
		// A second tap mid-roll, 12 frames after the first, must not stop it short. 40 frames
		// later, up must be back within half a degree of where it started.
		FingerGestures.RaiseTap(Centre);
		Game.Frames(40);
		Assert.True(Vector3.Angle(up, roll.transform.up) < 0.5f);
		Drop(roll);
	}

	[Fact]
	public void CameraDragPansWithinItsBoundsAndSnapsBackWhenHeldStill()
	{
		Game.Ready();
		CameraDrag drag = Make<CameraDrag>(d => { d.dragSpeed = 1000; d.snapDelay = 0.5f; d.snapTime = 0.2f; });
		try
		{
			Input.SetPointer(true, new Vector3(100, 100, 0));
			Game.Frames(1);
			// A 96-pixel move to the right must carry the camera 100 units along x.
			Input.SetPointer(true, new Vector3(196, 100, 0));
			Game.Frames(1);
			Near(new Vector3(100, 0, 0), drag.transform.position);
			// The pointer now sits three times as far right as after the first step, yet x only
			// doubles to 200. The test relies on the drag being clamped to its bounds.
			Input.SetPointer(true, new Vector3(388, 228, 0));
			Game.Frames(1);
			Near(new Vector3(200, 0, 100), drag.transform.position);

			Game.Frames(18);
			Input.SetPointer(false, new Vector3(388, 228, 0));
			Game.Frames(15);
			Near(Vector3.zero, drag.transform.position);
		}
		finally
		{
			// The pointer is released in finally, so a failed assertion does not leave the faked
			// pointer pressed for the tests that follow.
			Input.SetPointer(false, Vector3.zero);
		}
		Drop(drag);
	}

	[Fact]
	public void ShakesDecayToRestOverTheirDuration()
	{
		Game.Ready();
		CameraShake shake = Make<CameraShake>();
		shake.Shake(5, 10);
		Game.Frames(2);
		// A second, weaker shake starts 2 frames into a 10-long one and must take over. After 8
		// frames the offset is nonzero but within 1 on every axis, and 10 frames later it is
		// exactly zero, so the first shake does not resume.
		shake.Shake(1, 0.5f);
		Game.Frames(8);
		Vector3 p = shake.transform.localPosition;
		Assert.True(p != Vector3.zero && Mathf.Abs(p.x) <= 1 && Mathf.Abs(p.y) <= 1 && Mathf.Abs(p.z) <= 1);
		Game.Frames(10);
		Assert.Equal(Vector3.zero, shake.transform.localPosition);
		Drop(shake);

		BattleCamera battle = Make<BattleCamera>();
		battle.shake(1, 2);
		Game.Frames(30);
		// Arguments are evaluated left to right, so the first argument is the position before Move
		// steps a frame. Unequal values mean the camera still moves after 30 frames; equal ones 36
		// frames later mean it has settled.
		Assert.NotEqual(battle.transform.localPosition, Move(battle.transform));
		Game.Frames(36);
		Assert.Equal(battle.transform.localPosition, Move(battle.transform));
		Drop(battle);
	}

	/// <summary>
	/// Steps one frame and returns the position after it, for comparing with a position read just
	/// before the call.
	/// </summary>
	private static Vector3 Move(Transform t)
	{
		Game.Frames(1);
		return t.localPosition;
	}

	[Fact]
	public void BattleCameraZoomsLooksAndWarpsTimeOncePerKind()
	{
		Game.Ready();
		BattleCamera battle = Make<BattleCamera>();
		Transform target = Host.Named("BattleCamera target", battle.gameObject).transform;
		target.position = new Vector3(30, 0, 30);
		try
		{
			// Three zooms are asked for at once, and only the first, to orthographic size 12, must
			// take effect. The 60 checked below is the camera's untouched field of view, so the
			// flagged third zoom was dropped too.
			battle.zoom(12, 0.3f);
			battle.zoom(20, 0.3f);
			battle.zoom(40, 0.3f, true);
			battle.lookat(target, 0.3f);
			battle.timewarp(0.5f, 0.3f);
			Game.Frames(30);
			Assert.Equal(12f, battle.camera.orthographicSize, 3);
			Assert.Equal(60f, battle.camera.fieldOfView, 3);
			// The camera must end facing the target within half a degree.
			Assert.True(Vector3.Angle(battle.camera.transform.forward, target.position - battle.camera.transform.position) < 0.5f);
			Assert.Equal(0.5f, Time.timeScale, 3);
			// With the earlier zoom finished, the flagged zoom is accepted and sets the field of
			// view to 40.
			battle.zoom(40, 0.3f, true);
			Game.Frames(20);
			Assert.Equal(40f, battle.camera.fieldOfView, 3);

			// A warp down to a standstill still ends on time.
			battle.timewarp(0, 0.3f);
			Game.Frames(30);
			Assert.Equal(0f, Time.timeScale, 3);
		}
		finally
		{
			// Time.timeScale is global, so it is restored even when an assertion fails.
			Time.timeScale = 1;
		}
		Drop(battle);
	}

	[Fact]
	public void DragRotationSpinsWithADragOnItsHitBoxThenIdles()
	{
		Game.Ready();
		DragRotation spin = Make<DragRotation>();
		spin.HitBox = Box(spin);
		// Heading in degrees around the y axis, taken from the forward vector's x and z.
		Func<float> yaw = () => (float)(Math.Atan2(spin.transform.forward.x, spin.transform.forward.z) * 180 / Math.PI);
		// Measures how far the heading moves over 10 frames. Later checks compare these with
		// precision 2, that is, after rounding to two decimals.
		Func<float> turn = () =>
		{
			float from = yaw();
			Game.Frames(10);
			return Mathf.Abs(yaw() - from);
		};
		Game.Frames(30);
		// idle is the turn over 10 frames with no drag; it is the baseline the later checks
		// compare against.
		float idle = turn();

		FingerGestures.RaiseDragBegin(Centre, Centre);
		FingerGestures.RaiseDragMove(Centre, new Vector2(300, 0));
		float dragged = turn();
		// A drag on the hit box must spin it at least ten times faster than idling.
		Assert.True(dragged > idle * 10);
		FingerGestures.RaiseDragEnd(Centre);
		// 60 frames after the drag ends, the spin must be back to the idle rate.
		Game.Frames(60);
		Assert.Equal(idle, turn(), 2);

		// A drag starting at (5, 5), off the hit box, must not change the spin.
		FingerGestures.RaiseDragBegin(new Vector2(5, 5), new Vector2(5, 5));
		FingerGestures.RaiseDragMove(new Vector2(5, 5), new Vector2(300, 0));
		Assert.Equal(idle, turn(), 2);
		FingerGestures.RaiseDragEnd(new Vector2(5, 5));

		// A drag while it is switched off does not carry over once it is back on.
		spin.enabled = false;
		FingerGestures.RaiseDragBegin(Centre, Centre);
		FingerGestures.RaiseDragMove(Centre, new Vector2(300, 0));
		spin.enabled = true;
		Assert.Equal(idle, turn(), 2);
		FingerGestures.RaiseDragEnd(Centre);
		Drop(spin);
	}

	[Fact]
	public void PatrolFliesOutAndBackAtItsHeight()
	{
		Game.Ready();
		Patrol patrol = Make<Patrol>(p =>
		{
			// Starting at height 7, the patrol is expected to fly out along z to a distance within
			// DistanceRange, keeping y at 7.
			p.transform.position = new Vector3(0, 7, 0);
			p.FlySpeed = 600;
			p.LerpSpeed = 30;
			p.DistanceRange = new Vector2(40, 60);
			p.TimeBetween = new Vector2(0.5f, 1);
		});
		// The wait ends just under the lower distance of 40. The extra 10 frames let it settle,
		// and the point it then holds must lie between 40 and 60, give or take the tolerances.
		Game.Until(() => patrol.transform.position.z > 39.8f, 10);
		Game.Frames(10);
		Vector3 far = patrol.transform.position;
		Assert.InRange(far.z, 39.8f, 60.1f);
		Assert.Equal(7f, far.y, 3);
		// The return trip must bring it back to z near 0 at the same height.
		Game.Until(() => patrol.transform.position.z < 0.11f, 10);
		Assert.Equal(7f, patrol.transform.position.y, 3);

		// Switched off and on during a trip, it patrols on: the next trip brings it home.
		Game.Until(() => patrol.transform.position.z > 5, 10);
		patrol.enabled = false;
		Game.Frames(1);
		patrol.enabled = true;
		Game.Until(() => patrol.transform.position.z < 0.11f, 10);
		Drop(patrol);
	}

	[Fact]
	public void HoverRotateScrollAndFollowMoveWhatTheyDriveEachFrame()
	{
		Game.Ready();
		// Hover must move only y, by at most its amplitude of 2, and must get above 1.5 within 30
		// frames.
		Hover hover = Make<Hover>(h => { h.amplitude = 2; h.speed = 3; h.transform.localPosition = new Vector3(4, 0, 5); });
		Rotate rotate = Make<Rotate>();
		TextureScroller scroll = Make<TextureScroller>(s => { s.gameObject.AddComponent<Renderer>(); s.horScrolling = 3; s.vertScrolling = -6; });
		Transform parent = Host.Named("BehaviourTests leader", null).transform;
		parent.position = new Vector3(1, 2, 3);
		// Offset is added to the leader's position: (1, 2, 3) plus (0, 5, 0) is the (1, 7, 3)
		// checked after the loop.
		FollowParent follow = Make<FollowParent>(f => { f.ParentObject = parent; f.Offset = new Vector3(0, 5, 0); });

		float high = 0;
		for (int i = 0; i < 30; i++)
		{
			Game.Frames(1);
			Vector3 p = hover.transform.localPosition;
			Assert.True(p.x == 4 && p.z == 5 && Mathf.Abs(p.y) <= 2);
			high = Math.Max(high, Mathf.Abs(p.y));
		}
		Assert.True(high > 1.5f);
		Vector2 offset = scroll.renderer.material.mainTextureOffset;
		// Scroll rates of 3 and -6 are expected to give offsets of 0.3 and -0.6 after the 30
		// frames, keeping their 1 to -2 ratio.
		Assert.Equal(0.3f, offset.x, 2);
		Assert.Equal(-0.6f, offset.y, 2);
		// Rotate is expected to have turned 10 degrees away from forward over the 30 frames.
		Assert.Equal(10f, Vector3.Angle(Vector3.forward, rotate.transform.forward), 1);
		// Once disabled, its facing is recorded and must not change over the next frames.
		rotate.setEnabled(false);
		Vector3 facing = rotate.transform.forward;
		Near(new Vector3(1, 7, 3), follow.transform.position);

		parent.position = new Vector3(-2, 0, 0);
		// The leader moves to (-2, 0, 0) and turns 90 degrees. The follower must sit at (-2, 5, 0)
		// and still face forward, so the offset is not rotated and the leader's turn is not
		// copied.
		parent.Rotate(Vector3.up, 90);
		Game.Frames(2);
		Near(facing, rotate.transform.forward);
		Near(new Vector3(-2, 5, 0), follow.transform.position);
		Near(Vector3.forward, follow.transform.forward);
		Drop(hover);
		Drop(rotate);
		Drop(scroll);
		Drop(follow);
		// The leader has no holder, so it is destroyed directly rather than through Drop.
		UnityEngine.Object.Destroy(parent.gameObject);
	}

	[Fact]
	public void FloatTextsFadeAndRiseThenHideOrDestroyThemselves()
	{
		Game.Ready();
		// With FloatSpeed 0.5 set before waking, the text must be hidden 19 frames after DoFloat
		// and must have moved by (5, 100, 0).
		FloatText text = Make<FloatText>(f => f.FloatSpeed = 0.5f);
		Vector3 start = text.transform.position;
		text.DoFloat("+5", Color.red);
		Assert.Equal("+5", text.TextSlot.text);
		Game.Frames(4);
		Assert.InRange(text.TextSlot.color.a, 0.01f, 0.99f);
		// Label and icon must fade together.
		Assert.Equal(text.TextSlot.color.a, text.icon.color.a);
		Game.Frames(15);
		Assert.False(text.gameObject.activeSelf);
		Near(start + new Vector3(5, 100, 0), text.transform.position);
		Drop(text);

		CombatFloatText combat = Make<CombatFloatText>(f => f.FloatSpeed = 0.5f);
		// The holder is read now because the combat text destroys itself, after which its
		// transform can no longer be reached. The holder is destroyed by hand at the end.
		GameObject holder = combat.transform.parent.gameObject;
		start = combat.transform.position;
		combat.DoFloat("-12", Color.white, "icon_damage");
		Assert.Equal("-12", combat.ShadowSlot.text);
		Assert.Equal("icon_damage", combat.sprite.spriteName);
		Assert.True(combat.sprite.gameObject.activeSelf);
		Game.Frames(4);
		Assert.InRange(combat.ShadowSlot.color.a, 0.01f, 1.99f);
		// Text and shadow alpha must match, and the text must have risen.
		Assert.Equal(combat.TextSlot.color.a, combat.ShadowSlot.color.a);
		Assert.True(combat.transform.position.y > start.y);
		// A float without an icon name must hide the icon sprite left over from the previous
		// float.
		combat.DoFloat("-3", Color.white);
		Assert.False(combat.sprite.gameObject.activeSelf);
		Game.Frames(20);
		// Unity's == reports a destroyed object as null, so this checks that the combat text
		// destroyed itself rather than just hiding.
		Assert.True(combat == null);
		UnityEngine.Object.Destroy(holder);
	}

	[Fact]
	public void ScrambleTextScramblesUpToItsCountOfLettersUntilEnded()
	{
		Game.Ready();
		ScrambleText scramble = Make<ScrambleText>();
		tk2dTextMesh mesh = Make<tk2dTextMesh>();
		// The text must show as "<", then 11 letters, then ">", 13 characters in all. At most 3
		// letters may differ from "hello world" at once.
		scramble.Scramble(mesh, "hello world", 3, 0.05f, 0, 1, "<", ">");
		for (int i = 0; i < 10; i++)
		{
			Game.Frames(1);
			string shown = mesh.text.Substring(1, 11);
			Assert.True(mesh.text.StartsWith("<") && mesh.text.EndsWith(">") && mesh.text.Length == 13);
			int changed = Enumerable.Range(0, 11).Count(k => shown[k] != "hello world"[k]);
			Assert.InRange(changed, 0, 3);
			// Any letter that differs must not be a lowercase letter.
			Assert.All(Enumerable.Range(0, 11).Where(k => shown[k] != "hello world"[k]), k => Assert.False(char.IsLower(shown[k])));
		}
		// Some letter must still be scrambled after the tenth frame.
		Assert.NotEqual("<hello world>", mesh.text);
		scramble.EndScramble();
		// Ending need not restore the text; the test only requires what is showing to stop
		// changing.
		string left = mesh.text;
		Game.Frames(5);
		Assert.Equal(left, mesh.text);
		Drop(scramble);
		Drop(mesh);
	}

	[Fact]
	public void HealthBarAndInfoTooltipFillWithHealth()
	{
		Game.Ready();
		// The y scale of 2 set before waking is taken as full. SetHealth(50) must bring it to 1,
		// adding 80 must stop it at 2, and taking away 170 must stop it at 0.
		CombatHealthBar bar = Make<CombatHealthBar>(b => b.Gauge.scale = new Vector3(1, 2, 1));
		bar.SetHealth(50);
		Game.Frames(40);
		Assert.Equal(new Vector3(1, 1, 1), bar.Gauge.scale);
		bar.AdjustHealth(80);
		Game.Frames(40);
		Assert.Equal(2f, bar.Gauge.scale.y);
		bar.AdjustHealth(-170);
		Game.Frames(40);
		Assert.Equal(0f, bar.Gauge.scale.y);
		Drop(bar);

		// The fill's x of 4 is its full width, so 30 of 40 health must give 3.
		CombatInfoTooltip tip = Make<CombatInfoTooltip>(t => t.healthBar.Fill.scale = new Vector3(4, 1, 1));
		tip.update(40, 40);
		// At full health the health panel stays hidden.
		Assert.False(tip.healthPanel.activeSelf);
		tip.update(30, 40);
		Game.Frames(20);
		Assert.Equal("30", tip.healthLabel.text);
		Assert.Equal("/40", tip.maxHealthLabel.text);
		Assert.True(tip.healthPanel.activeSelf);
		Assert.Equal(3f, tip.healthBar.Fill.scale.x, 3);
		// Health below zero is shown as 0.
		tip.update(-5, 40);
		Assert.Equal("0", tip.healthLabel.text);
		// Facing the other way mirrors the frame on x and shifts it 15 to the left; true puts both
		// back.
		tip.setDirection(false);
		Assert.Equal(new Vector3(-1, 1, 1), tip.frame.transform.localScale);
		Assert.Equal(new Vector3(-15, 0, 0), tip.frame.transform.localPosition);
		tip.setDirection(true);
		Assert.Equal(Vector3.one, tip.frame.transform.localScale);
		Assert.Equal(Vector3.zero, tip.frame.transform.localPosition);
		Drop(tip);
	}

	[Fact]
	public void WebLoadingSpriteShowsAPlaceholderThenTheDownloadedImage()
	{
		Game.Ready();
		WebLoadingSprite web = Make<WebLoadingSprite>();
		tk2dSprite sprite = web.GetComponent<tk2dSprite>();
		string url = Game.ServerUrl + "assets/cards.xml";
		web.SetSprite(TSprite.UI, "unit_icon", url, false);
		// Until the download arrives, the sprite shows a placeholder.
		Assert.Equal("black_pixel", sprite.spriteName);
		// The downloaded image arrives as one child named after the file in the URL.
		Game.Until(() => web.transform.Cast<Transform>().Any());
		Assert.Equal("cards.xml", web.transform.Cast<Transform>().Single().name);
		// Asking again for the same URL must not add a second child.
		web.SetSprite(TSprite.UI, "unit_icon", url, false);
		Game.Frames(30);
		Assert.Single(web.transform.Cast<Transform>());

		// An image asked for before the last one arrives after it; only one stays.
		web.SetSprite(TSprite.UI, "unit_icon", Game.ServerUrl + "assets/tutorial.xml", false);
		web.SetSprite(TSprite.UI, "unit_icon", url);
		Game.Until(() => web.transform.Cast<Transform>().Any(t => t.name == "tutorial.xml"));
		Game.Frames(1);
		Assert.Single(web.transform.Cast<Transform>());

		// A null URL falls back to the named sprite and removes the downloaded child.
		web.SetSprite(TSprite.UI, "unit_icon", null);
		Game.Frames(1);
		Assert.Equal("unit_icon", sprite.spriteName);
		Assert.Empty(web.transform.Cast<Transform>());
		Drop(web);
	}

	[Fact]
	public void UIAnimatorsRunOnUnscaledTimeAndImmortalsOutliveTheScene()
	{
		Game.Ready();
		tk2dUISpriteAnimator animator = Make<tk2dUISpriteAnimator>();
		GameObject immortal = Host.Named("BehaviourTests immortal", null);
		immortal.AddComponent<Immortal>();
		GameObject mortal = Host.Named("BehaviourTests mortal", null);
		try
		{
			// tk2dUITime is updated after every stepped frame while Time.timeScale is 0.5 and then
			// 0. The animator must still advance 1.6 seconds, within two decimals.
			tk2dUITime.Init();
			Time.timeScale = 0.5f;
			Game.Frames(1);
			tk2dUITime.Update();
			float t0 = animator.ClipTimeSeconds;
			for (int i = 0; i < 30; i++)
			{
				Game.Frames(1);
				tk2dUITime.Update();
			}
			Time.timeScale = 0;
			for (int i = 0; i < 15; i++)
			{
				Game.Frames(1);
				tk2dUITime.Update();
			}
			EngineHost.Frame(0.5f);
			tk2dUITime.Update();
			Game.Frames(1);
			Assert.Equal(1.6f, animator.ClipTimeSeconds - t0, 2);
		}
		finally
		{
			Time.timeScale = 1;
		}

		// Navigating to the base screen must destroy the plain object but keep the one carrying
		// Immortal. The check on mortal relies on Unity's == treating destroyed objects as null.
		Managers.ScreenMgr.NavigateTo(TScreen.Base, true);
		Game.Until(() => mortal == null);
		Assert.True(immortal != null);
		UnityEngine.Object.Destroy(immortal);
	}

	private class Receiver : MonoBehaviour
	{
		public Draggable Got;
		/// <summary>
		/// Private, and named to match the ReceivedItemMessage set below, which is how the outlet
		/// reaches it.
		/// </summary>
		private void OnItemDropped(Draggable item) { Got = item; }
	}

	[Fact]
	public void DropOutletSendsItsMessageForAnAllowedZoneAndKeyboardHandsOnTheText()
	{
		Game.Ready();
		Receiver receiver = Host.Named("BehaviourTests receiver", null).AddComponent<Receiver>();
		DropOutlet outlet = Make<DropOutlet>(o => { o.ZoneID = "squad"; o.TargetObject = receiver.gameObject; o.ReceivedItemMessage = "OnItemDropped"; });
		Draggable item = Make<Draggable>(d => d.AllowedDropZones = new[] { "Squad", "reserve" });
		// Zone names are matched case-sensitively, so "Squad" does not match the outlet's "squad".
		// A refused drop sends no message.
		Assert.False(outlet.DropItem(item));
		Assert.Null(receiver.Got);
		item.AllowedDropZones = new[] { "reserve", "squad" };
		// The allowed zone may sit anywhere in the list.
		Assert.True(outlet.DropItem(item));
		Assert.Same(item, receiver.Got);
		// The receiver has no holder, so Drop destroys its own object.
		Drop(receiver);
		Drop(outlet);
		Drop(item);

		KeyboardUtil keyboard = new KeyboardUtil();
		string done = null;
		int cancelled = 0;
		// With no edits, an Update after opening must complete with the starting text.
		keyboard.openKeyboard("Rex", t => { }, t => done = t, () => cancelled++);
		keyboard.Update();
		Assert.Equal("Rex", done);
		keyboard.openKeyboard("Max", t => { }, t => done = t, () => cancelled++);
		keyboard.openKeyboard("Max", t => { }, t => done = t, () => cancelled++);
		// Two opens followed by one cancel must report two cancellations and complete nothing, so
		// done keeps Rex.
		keyboard.cancelKeyboard();
		keyboard.Update();
		Assert.Equal(2, cancelled);
		Assert.Equal("Rex", done);
	}
}
