/*
 * Three effect kinds: skill, map background and combat background.
 */
using UnityEngine;

public enum TEffect
{
	Skill, MapBG, CombatBG
}
