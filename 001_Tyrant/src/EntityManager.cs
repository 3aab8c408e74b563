using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drives entities that are not components: every registered entity's loop runs once a frame.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Entity Manager")]
public class EntityManager : GameManager
{
	protected List<Entity> _entities = new List<Entity>();

	public override void Startup()
	{
		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		_entities.Clear();
		_status = TManagerStatus.Shutdown;
	}

	public void addEntity(Entity e)
	{
		_entities.Add(e);
	}

	public void removeEntity(Entity e)
	{
		_entities.Remove(e);
	}

	void Update()
	{
		// A copy, since a loop may add or remove entities.
		foreach (Entity e in _entities.ToArray())
		{
			e.loop(Time.deltaTime);
		}
	}
}
