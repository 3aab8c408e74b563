// Stand-in for the FingerGestures input library: its static gesture events. There is no touch
// screen, so the Raise... methods (stand-in only) fire each event as a recognised gesture would.
using System;
using UnityEngine;

public static class FingerGestures
{
	public static event Action<int, Vector2, Vector2> OnFingerDragBegin;
	public static event Action<int, Vector2, Vector2> OnFingerDragMove;
	public static event Action<int, Vector2> OnFingerDragEnd;
	public static event Action<int, Vector2> OnFingerTap;
	public static event Action<Vector2> OnTap;
	public static event Action<Vector2, Vector2> OnDragBegin;
	public static event Action<Vector2, Vector2> OnDragMove;
	public static event Action<Vector2> OnDragEnd;
	public static event Action<Vector2, Vector2, float> OnPinchMove;
	public static event Action<Vector2, Vector2> OnPinchEnd;
	public static event Action<Vector2, Vector2> OnTwoFingerDragMove;
	public static event Action<Vector2> OnTwoFingerDragEnd;

	public static void RaiseFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
	{
		if (OnFingerDragBegin != null) OnFingerDragBegin(fingerIndex, fingerPos, startPos);
	}

	public static void RaiseFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
	{
		if (OnFingerDragMove != null) OnFingerDragMove(fingerIndex, fingerPos, delta);
	}

	public static void RaiseFingerDragEnd(int fingerIndex, Vector2 fingerPos)
	{
		if (OnFingerDragEnd != null) OnFingerDragEnd(fingerIndex, fingerPos);
	}

	public static void RaiseFingerTap(int fingerIndex, Vector2 fingerPos)
	{
		if (OnFingerTap != null) OnFingerTap(fingerIndex, fingerPos);
	}

	public static void RaiseTap(Vector2 fingerPos)
	{
		if (OnTap != null) OnTap(fingerPos);
	}

	public static void RaiseDragBegin(Vector2 fingerPos, Vector2 startPos)
	{
		if (OnDragBegin != null) OnDragBegin(fingerPos, startPos);
	}

	public static void RaiseDragMove(Vector2 fingerPos, Vector2 delta)
	{
		if (OnDragMove != null) OnDragMove(fingerPos, delta);
	}

	public static void RaiseDragEnd(Vector2 fingerPos)
	{
		if (OnDragEnd != null) OnDragEnd(fingerPos);
	}

	public static void RaisePinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta)
	{
		if (OnPinchMove != null) OnPinchMove(fingerPos1, fingerPos2, delta);
	}

	public static void RaisePinchEnd(Vector2 fingerPos1, Vector2 fingerPos2)
	{
		if (OnPinchEnd != null) OnPinchEnd(fingerPos1, fingerPos2);
	}

	public static void RaiseTwoFingerDragMove(Vector2 fingerPos, Vector2 delta)
	{
		if (OnTwoFingerDragMove != null) OnTwoFingerDragMove(fingerPos, delta);
	}

	public static void RaiseTwoFingerDragEnd(Vector2 fingerPos)
	{
		if (OnTwoFingerDragEnd != null) OnTwoFingerDragEnd(fingerPos);
	}
}
