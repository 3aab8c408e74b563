using UnityEngine;
using System.Collections.Generic;
using Tyrant.Utils;

/// <summary>
/// Shows its data list a page at a time in cells cloned from Template, laid out column by column
/// (Rows high, Spacing apart). Every change marks the grid dirty and the next Update rebuilds the
/// cells; ForceUpdate rebuilds at once. Taps on a SwipeElement cell reach its OnTapped, but only
/// while the grid is on the top layer (see CheckForTop).
/// </summary>
public class PagedGrid : MonoBehaviour
{
	public GridElement Template;
	public int Columns = 1;
	public int Rows = 1;
	public Vector2 Spacing = new Vector2(100f, 100f);

	protected List<DataObject> _dataSource;
	protected bool _dirty;
	protected int _first;
	protected bool _isTop = true;
	protected List<GridElement> _cells = new List<GridElement>();

	private static List<PagedGrid> _grids = new List<PagedGrid>();

	/// <summary>
	/// Works out for every enabled grid whether it is on top: inside the popup that is showing, or,
	/// with no popup open, outside every popup.
	/// </summary>
	public static void CheckForTop()
	{
		_grids.RemoveAll(g => g == null);
		foreach (PagedGrid grid in _grids)
			grid._isTop = grid.isOnTop();
	}

	protected bool isOnTop()
	{
		for (Transform t = transform; t != null; t = t.parent)
		{
			Popup popup = t.GetComponent<Popup>();
			if (popup != null)
				return popup.isShowing();
		}
		return !Managers.ScreenMgr.IsPopupOpen;
	}

	protected virtual void Start()
	{
		_dirty = true;
	}

	protected virtual void OnEnable()
	{
		if (!_grids.Contains(this))
			_grids.Add(this);
		FingerGestures.OnFingerTap += onFingerTap;
	}

	protected virtual void OnDisable()
	{
		_grids.Remove(this);
		FingerGestures.OnFingerTap -= onFingerTap;
	}

	protected void Update()
	{
		if (_dirty)
			ForceUpdate();
	}

	public void EmptyData()
	{
		_dataSource = new List<DataObject>();
		_dirty = true;
	}

	public void AddData(DataObject data)
	{
		if (_dataSource == null)
			_dataSource = new List<DataObject>();
		_dataSource.Add(data);
		_dirty = true;
	}

	public void RefreshData(List<DataObject> list)
	{
		_dataSource = list;
		_dirty = true;
	}

	public void ForceUpdate()
	{
		_dirty = false;
		int count = _dataSource == null ? 0 : _dataSource.Count;
		_first = clampFirst(_first, count);
		int start = firstShown();
		int shown = cellCount();
		while (_cells.Count < shown)
			_cells.Add(newCell());

		for (int slot = 0; slot < _cells.Count; slot++)
		{
			int index = start + slot;
			GridElement cell = _cells[slot];
			bool visible = slot < shown && index >= 0 && index < count;
			cell.gameObject.SetActive(visible);
			if (!visible)
				continue;
			cell.transform.localPosition = cellPosition(slot);
			SwipeElement element = cell as SwipeElement;
			if (element != null)
				element._isSide = isSide(slot);
			cell.UpdateElement(index, _dataSource[index]);
		}
	}

	protected void placeCells()
	{
		for (int slot = 0; slot < _cells.Count; slot++)
			_cells[slot].transform.localPosition = cellPosition(slot);
	}

	protected GridElement newCell()
	{
		GridElement cell = (GridElement)Instantiate(Template);
		cell.transform.parent = transform;
		cell.transform.localScale = Template.transform.localScale;
		return cell;
	}

	// Page layout; SwipeGrid shifts these for its side columns and the drag.
	protected virtual int clampFirst(int first, int count)
	{
		int page = Columns * Rows;
		if (count <= 0 || first < 0)
			return 0;
		return System.Math.Min(first, count - 1) / page * page;
	}

	protected virtual int firstShown()
	{
		return _first;
	}

	protected virtual int cellCount()
	{
		return Columns * Rows;
	}

	protected virtual bool isSide(int slot)
	{
		return false;
	}

	protected virtual Vector3 cellPosition(int slot)
	{
		return new Vector3((slot / Rows) * Spacing.x, -(slot % Rows) * Spacing.y, 0f);
	}

	protected void onFingerTap(int fingerIndex, Vector2 fingerPos)
	{
		if (!_isTop)
			return;
		SwipeElement element = ScreenUtil.PickComponent<SwipeElement>(fingerPos);
		if (element != null && element.buttonEnabled && _cells.Contains(element))
			element.OnTapped();
	}
}
