using UnityEngine;

/// <summary>
/// A PagedGrid that scrolls a column at a time when swiped. It shows Columns columns plus
/// SideColumns on each side; the side cells get _isSide, and the tiles there darken and ignore
/// taps. A drag that starts on an owned unit's thumbnail belongs to UnitDragController instead.
/// </summary>
public class SwipeGrid : PagedGrid
{
	public int SideColumns = 1;

	protected int _dragFinger = -1;
	protected float _dragOffset;

	protected override void OnEnable()
	{
		base.OnEnable();
		FingerGestures.OnFingerDragBegin += onDragBegin;
		FingerGestures.OnFingerDragMove += onDragMove;
		FingerGestures.OnFingerDragEnd += onDragEnd;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		FingerGestures.OnFingerDragBegin -= onDragBegin;
		FingerGestures.OnFingerDragMove -= onDragMove;
		FingerGestures.OnFingerDragEnd -= onDragEnd;
		_dragFinger = -1;
		_dragOffset = 0f;
	}

	protected void onDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
	{
		if (!_isTop || _dragFinger >= 0)
			return;
		UnitInfoThumbnail thumb = ScreenUtil.PickComponent<UnitInfoThumbnail>(startPos);
		if (thumb != null && thumb.enabled && thumb.getUnitIndex() > 0)
			return;
		SwipeElement element = ScreenUtil.PickComponent<SwipeElement>(startPos);
		if (element == null || !_cells.Contains(element))
			return;
		_dragFinger = fingerIndex;
		_dragOffset = 0f;
	}

	protected void onDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
	{
		if (fingerIndex != _dragFinger)
			return;
		_dragOffset += delta.x;
		placeCells();
	}

	/// <summary>
	/// Each column width dragged moves the view one column; dragging left shows later entries.
	/// </summary>
	protected void onDragEnd(int fingerIndex, Vector2 fingerPos)
	{
		if (fingerIndex != _dragFinger)
			return;
		_dragFinger = -1;
		_first -= Mathf.FloorToInt(_dragOffset / Spacing.x + 0.5f) * Rows;
		_dragOffset = 0f;
		ForceUpdate();
	}

	protected override int clampFirst(int first, int count)
	{
		int columns = (count + Rows - 1) / Rows;
		int last = System.Math.Max(0, columns - Columns);
		return System.Math.Max(0, System.Math.Min(first / Rows, last)) * Rows;
	}

	protected override int firstShown()
	{
		return _first - SideColumns * Rows;
	}

	protected override int cellCount()
	{
		return (Columns + 2 * SideColumns) * Rows;
	}

	protected override bool isSide(int slot)
	{
		int column = slot / Rows;
		return column < SideColumns || column >= SideColumns + Columns;
	}

	protected override Vector3 cellPosition(int slot)
	{
		return base.cellPosition(slot) + new Vector3(_dragOffset - SideColumns * Spacing.x, 0f, 0f);
	}
}
