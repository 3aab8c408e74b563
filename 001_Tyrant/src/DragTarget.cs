using UnityEngine;

/// <summary>
/// Drop target for a dragged thumbnail. While a thumbnail hovers it shows its hover object and
/// hides the thumbnail's frame; a drop sends ReceivedItemMessage with the thumbnail to target.
/// </summary>
public class DragTarget : MonoBehaviour
{
	public GameObject target;
	public string ReceivedItemMessage;
	public GameObject hover;

	public virtual void startDrag(UnitInfoThumbnail thumb)
	{
		if (hover != null)
		{
			hover.SetActive(true);
		}
		if (thumb != null && thumb.frameSlot != null)
		{
			thumb.frameSlot.SetActive(false);
		}
	}

	public virtual void stopDrag(UnitInfoThumbnail thumb)
	{
		if (hover != null)
		{
			hover.SetActive(false);
		}
	}

	public virtual void deactivate(UnitInfoThumbnail thumb)
	{
		stopDrag(thumb);
	}

	public virtual void activate(UnitInfoThumbnail thumb)
	{
		if (target != null && !string.IsNullOrEmpty(ReceivedItemMessage))
		{
			target.SendMessage(ReceivedItemMessage, thumb);
		}
		stopDrag(thumb);
	}
}
