/*
 * Four sprite kinds: UI, card, map and global.
 */
using UnityEngine;

public enum TSprite
{
	UI, Card, Map, Global
}
