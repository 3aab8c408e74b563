using UnityEngine;

/// <summary>
/// Fades the alpha of every sprite and text mesh under this object, optionally switching the
/// object off when the fade ends.
/// </summary>
public class FadeChildren : MonoBehaviour
{
	protected float _from;
	protected float _to;
	protected float _time;
	protected float _elapsed;
	protected bool _fading;
	protected bool _deactivate;

	public void fade(float from, float to, float time, bool deactivateWhenDone)
	{
		_from = from;
		_to = to;
		_time = time;
		_elapsed = 0f;
		_fading = true;
		_deactivate = deactivateWhenDone;
		SetAlpha(gameObject, from);
	}

	protected void Update()
	{
		if (!_fading)
			return;
		_elapsed += Time.deltaTime;
		float t = _time > 0f ? Mathf.Min(_elapsed / _time, 1f) : 1f;
		SetAlpha(gameObject, Mathf.Lerp(_from, _to, t));
		if (t < 1f)
			return;
		_fading = false;
		if (_deactivate)
			gameObject.SetActive(false);
	}

	public static void SetAlpha(GameObject root, float alpha)
	{
		foreach (tk2dBaseSprite sprite in root.GetComponentsInChildren<tk2dBaseSprite>())
		{
			Color c = sprite.color;
			c.a = alpha;
			sprite.color = c;
		}
		foreach (tk2dTextMesh text in root.GetComponentsInChildren<tk2dTextMesh>())
		{
			Color c = text.color;
			c.a = alpha;
			text.color = c;
		}
	}
}
