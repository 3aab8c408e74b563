using UnityEngine;

/// <summary>
/// A bar that fills to value/max by scaling Fill along x, with a text. With animation on (the
/// default) a new value fills from the last one asked for, over AnimationTime seconds.
/// </summary>
public class ProgressBar : MonoBehaviour
{
	public tk2dBaseSprite Fill;
	public tk2dTextMesh Label;
	public float AnimationTime = 0.5f;

	protected bool _animate = true;
	protected float _shown;
	protected float _target;
	protected Vector3 _fullScale;
	protected bool _hasScale;

	/// <summary>
	/// A max of 0 or less (an event that has ended, for example) shows an empty bar.
	/// </summary>
	public void SetValue(int value, int max)
	{
		float to = max > 0 ? Mathf.Clamp((float)value / max, 0f, 1f) : 0f;
		float from = _target;
		_target = to;
		setFill(_animate ? from : to);
	}

	public void SetText(string text)
	{
		Label.text = text;
	}

	public void SetAnimation(bool animate)
	{
		_animate = animate;
	}

	protected void Update()
	{
		if (_shown != _target)
			setFill(Mathf.MoveTowards(_shown, _target, Time.deltaTime / AnimationTime));
	}

	protected void setFill(float fill)
	{
		// The scale the bar has at its first use counts as full.
		if (!_hasScale)
		{
			_fullScale = Fill.scale;
			_hasScale = true;
		}
		_shown = fill;
		Fill.scale = new Vector3(_fullScale.x * fill, _fullScale.y, _fullScale.z);
	}
}
