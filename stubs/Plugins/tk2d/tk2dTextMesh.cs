// Stand-in for the tk2d plug-in's tk2dTextMesh: a text label. It keeps the text and colour the game
// sets, with its prefab's scale and font; there is no mesh, so Commit draws nothing.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	[SerializeField] private string _text = "";
	[SerializeField] private Color _color = Color.white;
	[SerializeField] private Vector3 _scale = Vector3.one;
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
	}

	public tk2dFontData font
	{
		get { return _font; }
	}

	// Rebuilding the text mesh: there is no drawing here.
	public void Commit()
	{
	}
}
