/*
 * Plain data holder for one combat visual effect: its skill and amount, effect and status names,
 * timing and loop flags, and placement scale and offset.
 */
using UnityEngine;

public class CombatEffect {

	public string SkillID { get; set; }
	public int Amount { get; set; }
	public string EffectName { get; set; }
	public float Duration { get; set; }
	public bool LoopForever { get; set; }
	public bool PlayImmediate { get; set; }
	public bool OnGround { get; set; }
	public string StatusName { get; set; }
	public bool IsDebuff { get; set; }

	public Vector3 Scale { get; set; }
	public Vector3 Offset { get; set; }
}
