// Stand-in for 2D Toolkit's tk2dSlicedSprite: a nine-sliced sprite stretched to its dimensions
// (in pixels); it keeps its dimensions and anchor as well as what tk2dBaseSprite keeps.
using UnityEngine;

public class tk2dSlicedSprite : tk2dBaseSprite
{
	[SerializeField] private Vector2 _dimensions;
	[SerializeField] private Anchor _anchor = Anchor.LowerLeft;

	public Vector2 dimensions
	{
		get { return _dimensions; }
		set { _dimensions = value; }
	}

	public Anchor anchor
	{
		get { return _anchor; }
		set { _anchor = value; }
	}

	public override Bounds GetBounds()
	{
		return new Bounds(Vector3.zero, new Vector3(_dimensions.x * scale.x, _dimensions.y * scale.y, 0f));
	}
}
