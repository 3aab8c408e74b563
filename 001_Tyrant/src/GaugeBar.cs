using UnityEngine;

/// <summary>
/// A gauge filled by percent (0-100): CombatHealthBar under a general name, with Capacity 100.
/// </summary>
public class GaugeBar : CombatHealthBar
{
	public void SetValue(float percent)
	{
		SetHealth(percent * Capacity / 100f);
	}
}
