// Stand-in for the tk2d plug-in's tk2dSlicedSprite: a nine-sliced sprite stretched to the
// dimensions (in pixels) that its prefab would set; there are no prefabs here, so they are zero.
// The rest it keeps is in tk2dBaseSprite.
using UnityEngine;

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions
	{
		get { return new Vector2(0f, 0f); }
	}

	public override Bounds GetBounds()
	{
		return new Bounds(Vector3.zero, new Vector3(dimensions.x * scale.x, dimensions.y * scale.y, 0f));
	}
}
