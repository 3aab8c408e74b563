using System.Collections.Generic;

namespace Tyrant.Utils
{
	/// <summary>
	/// Base of the game's data objects. Like an engine object, a reference tests true when it exists.
	/// </summary>
	public class DataObject
	{
		public DataObject()
		{
		}

		public static List<DataObject> convertDataList<T>(List<T> list) where T : DataObject
		{
			var result = new List<DataObject>();
			if (list != null)
			{
				foreach (T item in list)
				{
					result.Add(item);
				}
			}
			return result;
		}

		public static implicit operator bool(DataObject o)
		{
			return !ReferenceEquals(o, null);
		}
	}
}
