/*
 * Generic model source: list all models, find one by int ID, and refresh.
 */
using UnityEngine;
using Tyrant.Data;
using System.Collections.Generic;

namespace Tyrant.Data {
	public interface IDataProvider<TModel>
	{
		List<TModel> SelectAll();

		TModel FindByID(int id);

		void Refresh();
	}
}
