using UnityEngine;

/// <summary>
/// Target pointer of the battle: stretched along the unit's lane from the unit to the target's x.
/// Its art spans Length units at scale 1 and points along +x.
/// </summary>
public class LanePointer : MonoBehaviour
{
	public float Length = 1f;

	public void setPointer(Vector3 from, float targetX)
	{
		Vector3 to = new Vector3(targetX, from.y, from.z);
		transform.position = (from + to) * 0.5f;

		// A target on the other side gives a negative scale, which turns the pointer round.
		Vector3 scale = transform.localScale;
		scale.x = (targetX - from.x) / Length;
		transform.localScale = scale;
	}
}
