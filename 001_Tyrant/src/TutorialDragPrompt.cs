using UnityEngine;

/// <summary>
/// Shows a drag: it slides from the origin element to the target element over Duration seconds,
/// again and again, while it is active.
/// </summary>
public class TutorialDragPrompt : MonoBehaviour
{
	public float Duration = 1.5f;
	// Keeps the prompt in front of the elements it moves over.
	public float Depth = -10f;

	protected TutorialElement origin;
	protected TutorialElement target;
	protected float elapsed;

	public bool Prompt(string originID, string targetID)
	{
		origin = TutorialElement.Find(originID);
		target = TutorialElement.Find(targetID);
		if (origin == null || target == null)
		{
			return false;
		}

		elapsed = 0f;
		place(0f);
		return true;
	}

	public TutorialElement getOrigin()
	{
		return origin;
	}

	public TutorialElement getTarget()
	{
		return target;
	}

	void Update()
	{
		if (origin == null || target == null)
		{
			return;
		}

		elapsed += Time.deltaTime;
		place((elapsed % Duration) / Duration);
	}

	protected void place(float t)
	{
		Vector3 pos = Vector3.Lerp(origin.transform.position, target.transform.position, t);
		pos.z += Depth;
		transform.position = pos;
	}
}
