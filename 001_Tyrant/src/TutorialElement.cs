using UnityEngine;

/// <summary>
/// Marks a UI object that tutorial steps can name: arrows point at it, drag prompts run from or to
/// it, highlights light it up. A hiddenElement is hidden while a tutorial step locks the UI.
/// </summary>
public class TutorialElement : MonoBehaviour
{
	public string ElementID;
	public bool hiddenElement;
	// Which way an arrow pointing at this element faces.
	public TPromptOrientation Orientation;
	// Shown while the current step highlights this element.
	public GameObject highlight;

	void Awake()
	{
		Messenger<string>.AddListener("TUTORIAL_HIGHLIGHT_ELEMENT", onHighlightElement);
		Messenger.AddListener("TUTORIAL_DESELECT_ALL", onDeselectAll);
	}

	void OnDestroy()
	{
		Messenger<string>.RemoveListener("TUTORIAL_HIGHLIGHT_ELEMENT", onHighlightElement);
		Messenger.RemoveListener("TUTORIAL_DESELECT_ALL", onDeselectAll);
	}

	protected void onHighlightElement(string id)
	{
		if (id == ElementID && highlight != null)
		{
			highlight.SetActive(true);
		}
	}

	protected void onDeselectAll()
	{
		if (highlight != null)
		{
			highlight.SetActive(false);
		}
	}

	/// <summary>
	/// The active element with this id, or null.
	/// </summary>
	public static TutorialElement Find(string elementID)
	{
		TutorialElement[] elements = FindObjectsOfType(typeof(TutorialElement)) as TutorialElement[];
		foreach (TutorialElement e in elements)
		{
			if (e.ElementID == elementID)
			{
				return e;
			}
		}
		return null;
	}
}
