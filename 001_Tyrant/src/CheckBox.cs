using UnityEngine;

/// <summary>
/// A tick box. It does not flip itself: its owner does that in its own button handler.
/// </summary>
public class CheckBox : MonoBehaviour
{
	public GameObject checkMark;

	protected bool _selected;

	public bool isSelected()
	{
		return _selected;
	}

	public void setSelected(bool selected)
	{
		_selected = selected;
		checkMark.SetActive(selected);
	}
}
