using UnityEngine;
using System.Collections;

/// <summary>
/// A short message cloned from ScreenManager.NotifyTemplate: shown for displayTime, faded out over
/// fadeTime, then destroyed.
/// </summary>
public class NotificationDisplay : MonoBehaviour
{
	public tk2dTextMesh label;

	public void Notify(string message, float displayTime, float fadeTime)
	{
		gameObject.SetActive(true);
		label.text = message;
		StartCoroutine(display(displayTime, fadeTime));
	}

	protected IEnumerator display(float displayTime, float fadeTime)
	{
		yield return new WaitForSeconds(displayTime);
		for (float t = 0f; t < fadeTime; t += Time.deltaTime)
		{
			FadeChildren.SetAlpha(gameObject, 1f - t / fadeTime);
			yield return 0;
		}
		Destroy(gameObject);
	}
}
