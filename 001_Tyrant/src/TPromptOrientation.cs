/*
 * Four directions a prompt can point: up, down, left and right.
 */
using UnityEngine;

public enum TPromptOrientation
{
	PointingUp, PointingDown, PointingLeft, PointingRight
}
