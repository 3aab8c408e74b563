// Stand-in for the tk2d plug-in's tk2dSpriteCollectionData: a sprite collection. No atlas is loaded, so
// it holds only what its builder lists: each sprite's name and size in pixels (index = sprite id).
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public string spriteCollectionName;
	public List<string> spriteNames = new List<string>();
	public List<Vector2> spriteSizes = new List<Vector2>();

	public int GetSpriteIdByName(string name)
	{
		return spriteNames.IndexOf(name);
	}

	public Vector2 GetSpriteSize(int spriteId)
	{
		return spriteId >= 0 && spriteId < spriteSizes.Count ? spriteSizes[spriteId] : new Vector2(0f, 0f);
	}
}
