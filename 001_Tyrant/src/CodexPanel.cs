using UnityEngine;

/// <summary>
/// A tab of the codex. The panel listens for its own open event (one of GameEvent.OPEN_CODEX_*)
/// and, when it comes, shows itself and hides the other codex panels beside it.
/// </summary>
public class CodexPanel : MonoBehaviour
{
	public string OpenEvent;

	protected void Awake()
	{
		if (!string.IsNullOrEmpty(OpenEvent))
			Messenger.AddListener(OpenEvent, Show);
	}

	protected void OnDestroy()
	{
		if (!string.IsNullOrEmpty(OpenEvent))
			Messenger.RemoveListener(OpenEvent, Show);
	}

	public void Show()
	{
		foreach (Transform t in transform.parent)
		{
			CodexPanel panel = t.GetComponent<CodexPanel>();
			if (panel != null)
				panel.gameObject.SetActive(panel == this);
		}
	}
}
