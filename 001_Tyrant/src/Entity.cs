using UnityEngine;

/// <summary>
/// Base of everything the entity manager drives: an identifier, the side it fights on, and a
/// per-frame loop.
/// </summary>
public class Entity
{
	public string UID { get; protected set; }

	public bool isAttacker { get; protected set; }

	// Called every frame by the entity manager while the entity is registered.
	public virtual void loop(float timeElapsed)
	{
	}
}
