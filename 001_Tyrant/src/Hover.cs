using UnityEngine;

public class Hover : MonoBehaviour
{

	public float speed = 2.0f;
	public float amplitude = 1.0f;

	float timeOffset;

	// Use this for initialization
	void Start()
	{
		// Random phase keeps several hovering objects out of step. Y is replaced, not offset.
		timeOffset = Random.Range(0, Mathf.PI);
	}

	// Update is called once per frame
	void Update()
	{
		transform.localPosition = new Vector3(transform.localPosition.x,
			amplitude * Mathf.Sin(speed * Time.time + timeOffset),
			transform.localPosition.z);
	}
}
