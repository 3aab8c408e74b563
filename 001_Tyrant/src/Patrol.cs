/*
 * Moves the object back and forth. After a random wait it flies forward a random distance along
 * its facing, and after the next wait it flies back to its start point. Update counts down only
 * while no flight is running. FlyToward sets isInBehavior for its duration, and OnDisable clears
 * it.
 */
using UnityEngine;
using System.Collections;

public class Patrol : MonoBehaviour 
{
	public float FlySpeed = 150.0f;
	public float LerpSpeed = 0.5f; 

	public Vector2 DistanceRange = new Vector2(400.0f, 600.0f);
	public Vector2 TimeBetween = new Vector2(10.0f, 15.0f);

	private float timeTillNext = 0.0f;

	private bool isInBehavior = false;
	private bool isForward = false;
	private Vector3 startPosition;

	private WaitForEndOfFrame endOfFrame = new WaitForEndOfFrame();

	private static System.Random random = new System.Random();

	void Start () 
	{
		startPosition = transform.position;

		// The first wait is anywhere from 0 up to TimeBetween.y, so instances placed together tend
		// not to set off at the same moment.
		float nextEventTime = (float)random.NextDouble() * TimeBetween.y;
		timeTillNext = nextEventTime;
	}
	
	void Update () 
	{
		if(!isInBehavior)
		{
			timeTillNext -= Time.deltaTime;
			if(timeTillNext < 0.0f)
			{
				Vector3 nextPosition = Vector3.zero;

				if(isForward)
				{
					nextPosition = startPosition;
				}
				else
				{
					// Example: with a range of 400 to 600 and NextDouble 0.5, the distance is
					// 0.5*200+400 = 500.
					float nextDistanceTo = ((float)random.NextDouble() * (DistanceRange.y - DistanceRange.x)) + DistanceRange.x;
					nextPosition = transform.position + (transform.forward * nextDistanceTo);
				}

				float nextEventTime = ((float)random.NextDouble() * (TimeBetween.y - TimeBetween.x)) + TimeBetween.x;
				timeTillNext = nextEventTime;

				StartCoroutine(FlyToward(nextPosition));

				isForward = !isForward;
			}
		}
	}

	void OnDisable()
	{
		StopAllCoroutines();
		isInBehavior = false;
	}

	IEnumerator FlyToward(Vector3 finalPosition)
	{
		isInBehavior = true;

		Vector3 targetPosition = transform.position;

		// targetPosition advances at FlySpeed and the object lerps after it, trailing behind. Each
		// frame y is reset to the current height, so only the horizontal gap has to close to
		// within 0.1.
		while(Mathf.Abs((transform.position - finalPosition).magnitude) > 0.1f)
		{
			finalPosition.y = transform.position.y;
			targetPosition = Vector3.MoveTowards(targetPosition, finalPosition, Time.deltaTime * FlySpeed);
			transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * LerpSpeed);		

			yield return endOfFrame;		
		}
		isInBehavior = false;
	}
}
