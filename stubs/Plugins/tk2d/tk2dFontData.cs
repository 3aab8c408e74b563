// Stand-in for the tk2d plug-in's font data (the type of tk2dTextMesh.font): only the widest glyph's
// width, which the game reads to size a label's frame.
public class tk2dFontData
{
	public float largestWidth;
}
