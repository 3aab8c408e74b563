// Stand-in for the tk2d plug-in's tk2dSpriteAnimator: the clock of a sprite animation, advanced each
// LateUpdate. No clips or frames are loaded, so only the clip time is kept.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
	public float ClipTimeSeconds { get; private set; }

	public virtual void LateUpdate()
	{
		UpdateAnimation(Time.deltaTime);
	}

	public void UpdateAnimation(float deltaTime)
	{
		ClipTimeSeconds += deltaTime;
	}
}
