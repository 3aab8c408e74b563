/*
 * Waypoint navigation over a serialized list of NavigationPoints. PathTo snaps the start and
 * target positions to their nearest points, then walks step by step: NextStep picks the connected
 * point closest to the target, but only if it is closer than the current point. The Vector3
 * overload of NextStep does the snapping and one step in world space and returns a position, with
 * Vector3.zero meaning no step.
 */
using UnityEngine;
using System.Collections.Generic;

public class NavigationPath : MonoBehaviour {

	[SerializeField] private List<NavigationPoint> Points;

	public List<NavigationPoint> PathTo(Vector3 current, Vector3 target) {
		List<NavigationPoint> path = new List<NavigationPoint>();

		if (Points.Count <= 0) {
			return path;
		}

		NavigationPoint currentPoint = null;
		NavigationPoint targetPoint = null;
		float minMagnitude = float.MaxValue;
		float targetMagnitude = float.MaxValue;

		foreach(NavigationPoint point in Points) {
			// Squared distances are enough because only their order matters. This overload
			// compares each point's localPosition, while the Vector3 NextStep uses world
			// positions.
			float magnitude = (point.transform.localPosition - current).sqrMagnitude;
			if (magnitude < minMagnitude) {
				minMagnitude = magnitude;
				currentPoint = point;
			}
			magnitude = (point.transform.localPosition - target).sqrMagnitude;
			if (magnitude < targetMagnitude) {
				targetMagnitude = magnitude;
				targetPoint = point;
			}
		}

		if (currentPoint == null || targetPoint == null) {
			return path;
		}

		// If both positions snap to the same point, the first step returns null and the path is
		// just that point. At a dead end, the loop stops and the partial path ends there.
		do {
			path.Add(currentPoint);
			currentPoint = NextStep(currentPoint, targetPoint);
		} while (currentPoint != null && currentPoint != targetPoint);
		// The target is added only when it was actually reached.
		if (currentPoint == targetPoint) {
			path.Add(targetPoint);
		}

		return path;
	}
	
	public NavigationPoint NextStep(NavigationPoint current, NavigationPoint target) {
		if (Points.Count <= 0) {
			return null;
		}
		if (current == null || target == null) {
			return null;
		}
		
		NavigationPoint nextPoint = null;
		float curMagnitude = (current.Location - target.Location).sqrMagnitude;
		foreach (NavigationPoint point in current.Connections) {
			float magnitude = (point.Location - target.Location).sqrMagnitude;
			// A connection must be strictly closer to the target, so each step gets nearer and the
			// walk cannot loop.
			if (magnitude < curMagnitude) {
				curMagnitude = magnitude;
				nextPoint = point;
			}
		}
		
		return nextPoint;
	}
	
	public Vector3 NextStep(Vector3 current, Vector3 target) {
		if (Points.Count <= 0) {
			return Vector3.zero;
		}
		
		NavigationPoint currentPoint = null;
		NavigationPoint targetPoint = null;
		float curMagnitude = float.MaxValue;
		float targetMagnitude = float.MaxValue;
		
		foreach(NavigationPoint point in Points) {
			float magnitude = (point.transform.position - current).sqrMagnitude;
			if (magnitude < curMagnitude) {
				curMagnitude = magnitude;
				currentPoint = point;
			}
			magnitude = (point.transform.position - target).sqrMagnitude;
			if (magnitude < targetMagnitude) {
				targetMagnitude = magnitude;
				targetPoint = point;
			}
		}
		
		if (currentPoint == null || targetPoint == null) {
			return Vector3.zero;
		}
		
		NavigationPoint nextPoint = null;
		float minMagnitude = float.MaxValue;
		// Unlike the other overload, this picks the connection nearest the target even when it is
		// farther away than the current point.
		foreach (NavigationPoint point in currentPoint.Connections) {
			float magnitude = (point.transform.position - targetPoint.transform.position).sqrMagnitude;
			if (magnitude < minMagnitude) {
				minMagnitude = magnitude;
				nextPoint = point;
			}
		}
		
		if (nextPoint == null) {
			return Vector3.zero;
		}

		return nextPoint.transform.position;
	}

}
