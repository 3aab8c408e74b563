using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One side of the battle: its units by field order. A destroyed unit no longer holds its slot.
/// </summary>
public class PlayerInfoPanel : MonoBehaviour
{
	protected Dictionary<int, CombatEntity> entities = new Dictionary<int, CombatEntity>();

	public CombatEntity getEntityByIndex(int fieldOrder)
	{
		CombatEntity entity;
		if (entities.TryGetValue(fieldOrder, out entity) && !entity.isDead)
		{
			return entity;
		}
		return null;
	}

	public void setEntity(int fieldOrder, CombatEntity entity)
	{
		entities[fieldOrder] = entity;
	}

	public void removeEntity(CombatEntity entity)
	{
		CombatEntity held;
		if (entities.TryGetValue(entity.fieldOrder, out held) && held == entity)
		{
			entities.Remove(entity.fieldOrder);
		}
	}

	public void clear()
	{
		entities.Clear();
	}
}
