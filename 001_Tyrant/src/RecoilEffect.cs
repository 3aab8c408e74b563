using UnityEngine;

/// <summary>
/// Kicks its object back along its forward axis when fired, then eases it home over the
/// duration; numTimes shots run one after another.
/// </summary>
public class RecoilEffect : MonoBehaviour
{
	protected Vector3 home;
	protected float distance;
	protected float duration;
	protected int shots;
	protected float elapsed;
	protected bool running;

	public void activate(float distance, float duration, int numTimes)
	{
		// A recoil fired during another starts again from the resting position.
		if (!running)
		{
			home = transform.localPosition;
		}
		this.distance = distance;
		this.duration = duration > 0.01f ? duration : 0.01f;
		this.shots = numTimes > 1 ? numTimes : 1;
		elapsed = 0f;
		running = true;
	}

	void Update()
	{
		if (!running)
		{
			return;
		}

		elapsed += Time.deltaTime;
		transform.localPosition = home;
		if (elapsed >= duration * shots)
		{
			running = false;
			return;
		}

		float t = (elapsed % duration) / duration;
		transform.position = transform.position - transform.forward * (distance * (1f - t));
	}

	void OnDisable()
	{
		if (running)
		{
			transform.localPosition = home;
			running = false;
		}
	}
}
