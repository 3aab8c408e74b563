/*
 * Each frame, moves this object to another transform's position plus a fixed offset.
 */
using UnityEngine;

public class FollowParent : MonoBehaviour {
	public Transform ParentObject;
	public Vector3 Offset;

	/// <summary>
	/// LateUpdate runs after every Update, so the parent's movement this frame is already applied.
	/// </summary>
	void LateUpdate () {
		transform.position = ParentObject.position + Offset;
	}
}
