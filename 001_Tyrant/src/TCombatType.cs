/*
 * Three combat kinds backed by int: Mission 0, Hunting 1, Resume 2.
 */
using UnityEngine;

public enum TCombatType : int
{
	Mission,
	Hunting,
	Resume
}
