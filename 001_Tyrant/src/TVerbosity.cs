/*
 * Int-backed levels from Critical 0 to Low 3, so a larger value is less urgent.
 */
using UnityEngine;

public enum TVerbosity : int {
	Critical, Important, Normal, Low
}
