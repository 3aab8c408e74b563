using UnityEngine;
using Tyrant.Utils;

/// <summary>
/// One cell of a PagedGrid. The grid hands it its entry with UpdateElement; data may be null for
/// an empty cell.
/// </summary>
public class GridElement : MonoBehaviour
{
	protected int _index;
	protected DataObject _data;

	public virtual void UpdateElement(int index, DataObject data)
	{
		_index = index;
		_data = data;
	}
}
