/*
 * Attaches a combat entity reference to a scene object.
 */
using UnityEngine;
using Tyrant;
using Tyrant.Utils;

public class CombatComponent : MonoBehaviour
{
    public CombatEntity entity;
}
