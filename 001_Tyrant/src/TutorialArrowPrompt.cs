using UnityEngine;

/// <summary>
/// Arrow that points at one tutorial element. Its art points up; it is parented to the element
/// and placed Distance away on the side its Orientation says.
/// </summary>
public class TutorialArrowPrompt : MonoBehaviour
{
	public float Distance = 60f;

	public TutorialElement Origin { get; set; }

	public bool Prompt(string elementID)
	{
		Origin = TutorialElement.Find(elementID);
		if (Origin == null)
		{
			return false;
		}

		Vector3 offset;
		float angle;
		switch (Origin.Orientation)
		{
			case TPromptOrientation.PointingDown:
				offset = new Vector3(0, Distance, -10);
				angle = 180f;
				break;
			case TPromptOrientation.PointingLeft:
				offset = new Vector3(Distance, 0, -10);
				angle = 90f;
				break;
			case TPromptOrientation.PointingRight:
				offset = new Vector3(-Distance, 0, -10);
				angle = -90f;
				break;
			default:
				offset = new Vector3(0, -Distance, -10);
				angle = 0f;
				break;
		}

		// Following the element as it moves; TutorialManager detaches it before the screen goes.
		transform.parent = Origin.transform;
		transform.localPosition = offset;
		transform.rotation = Origin.transform.rotation;
		transform.Rotate(new Vector3(0, 0, angle));
		return true;
	}
}
