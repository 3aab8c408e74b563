// Stand-in for the tk2d plug-in's tk2dCamera: an orthographic camera whose view spans its native
// resolution in pixels from its position. There is no real screen, so it is never rescaled.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour
{
	public int nativeResolutionWidth = 960;
	public int nativeResolutionHeight = 640;

	public Vector2 ScaledResolution
	{
		get { return new Vector2(nativeResolutionWidth, nativeResolutionHeight); }
	}

	public Camera ScreenCamera
	{
		get { return camera; }
	}
}
