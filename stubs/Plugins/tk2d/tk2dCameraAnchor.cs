// Stand-in for the tk2d plug-in's tk2dCameraAnchor: keeps its object at an anchor point (a corner,
// edge middle or centre) of a tk2dCamera's view, every frame while enabled.
using UnityEngine;

public class tk2dCameraAnchor : MonoBehaviour
{
	public Camera AnchorCamera;
	public tk2dBaseSprite.Anchor AnchorPoint = tk2dBaseSprite.Anchor.UpperLeft;

	private void Update()
	{
		ForceUpdateTransform();
	}

	public void ForceUpdateTransform()
	{
		tk2dCamera view = AnchorCamera != null ? AnchorCamera.GetComponent<tk2dCamera>() : null;
		if (view == null)
			return;
		int point = (int)AnchorPoint;
		Vector2 size = view.ScaledResolution;
		Vector3 origin = AnchorCamera.transform.position;
		Vector3 position = transform.position;
		position.x = origin.x + size.x * (point % 3) * 0.5f;
		position.y = origin.y + size.y * (point / 3) * 0.5f;
		transform.position = position;
	}
}
