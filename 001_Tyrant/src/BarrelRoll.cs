/*
 * Spins the object through one full turn when a tap lands on it. The tap handler raycasts from
 * every camera and starts Roll on the first hit. isInRoll blocks new rolls until that one
 * finishes.
 */
using UnityEngine;
using System.Collections;

public class BarrelRoll : MonoBehaviour 
{
	public float RollSpeed = 500.0f;

	private bool isInRoll = false;
	private WaitForEndOfFrame endOfFrame = new WaitForEndOfFrame();

	void FingerGuestures_OnTap (Vector2 fingerPosition)
	{
		if(!isInRoll)
		{
			foreach (Camera cam in Camera.allCameras)
			{
				Ray ray = cam.ScreenPointToRay(fingerPosition);
				RaycastHit[] hits = Physics.RaycastAll(ray, Mathf.Infinity);
				foreach(RaycastHit hit in hits)
				{	
					if (hit.collider.gameObject == this.gameObject)
					{
						StartCoroutine(Roll());			
						return;		
					}			
				}
			}
		}
	}

	void OnEnable()
	{
		FingerGestures.OnTap += FingerGuestures_OnTap;
	}

	void OnDisable()
	{
		StopAllCoroutines();

		FingerGestures.OnTap -= FingerGuestures_OnTap;
	}

	/// <summary>
	/// Overshoots and then eases back. At RollSpeed 500 with 0.02 s frames it turns 10 degrees a
	/// frame until angle reaches -20, a total of 380. It then turns back 2.5 degrees a frame, with
	/// the last step clamped to what remains, for a net 360.
	/// </summary>
	IEnumerator Roll()
	{
		isInRoll = true;

		float angle = 360.0f;
		Vector3 direction = transform.right;

		while(angle > -20.0f)
		{
			float rot = Time.deltaTime * RollSpeed;
			angle -= rot;

			transform.Rotate(direction, rot);

			yield return endOfFrame;
		}

		while(angle < 0.0f)
		{
			float rot = -Time.deltaTime * RollSpeed * 0.25f;
			rot = (angle - rot) > 0.0f ? angle : rot;
			angle -= rot;

			transform.Rotate(direction, rot);

			yield return endOfFrame;
		}

		isInRoll = false;
	}

}
