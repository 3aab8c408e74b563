// Stand-in for 2D Toolkit's tk2dTextMesh: a text label. It keeps what the game sets (text, colour,
// scale, anchor, font); there is no mesh, so Commit draws nothing.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	[SerializeField] private string _text = "";
	[SerializeField] private Color _color = Color.white;
	[SerializeField] private Vector3 _scale = Vector3.one;
	[SerializeField] private tk2dBaseSprite.Anchor _anchor = tk2dBaseSprite.Anchor.LowerLeft;
	[SerializeField] private tk2dFontData _font = new tk2dFontData();

	public string text
	{
		get { return _text; }
		set { _text = value; }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	public tk2dBaseSprite.Anchor anchor
	{
		get { return _anchor; }
		set { _anchor = value; }
	}

	public tk2dFontData font
	{
		get { return _font; }
		set { _font = value; }
	}

	// Rebuilding the text mesh: there is no drawing here.
	public void Commit()
	{
	}
}
