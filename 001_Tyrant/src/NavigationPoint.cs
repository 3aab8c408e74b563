/*
 * A waypoint that exposes its world position and the points it links to, which NavigationPath
 * follows.
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant.Utils;

public class NavigationPoint : MonoBehaviour {

	public Vector3 Location { get { return this.transform.position; } }

	[SerializeField] public List<NavigationPoint> Connections;

}
