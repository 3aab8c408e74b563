using UnityEngine;

[AddComponentMenu("2D Toolkit/UI/Core/tk2dUISpriteAnimator")]
public class tk2dUISpriteAnimator : tk2dSpriteAnimator
{
	public override void LateUpdate() //For some reason the animtor sets the sprite in late update causing framerate and scale issues
	{
		// Advances by tk2dUITime.deltaTime so the animation keeps playing while timeScale is zero.
		UpdateAnimation(tk2dUITime.deltaTime);
	}
}
