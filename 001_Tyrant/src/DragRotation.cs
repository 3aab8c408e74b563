/*
 * Spins the object around its up axis and lets a drag that begins on HitBox set the spin speed.
 * The drag handlers set isRotating and rotationAngle, and Update clamps, decays and applies that
 * value each frame. When no drag is active, the speed drifts back to BaseRotationSpeed.
 */
using UnityEngine;

public class DragRotation : MonoBehaviour 
{
	public Collider HitBox;

	public Vector3 RotateAbout = new Vector3(0.0f, 1.0f, 0.0f);
	public float BaseRotationSpeed = -0.3f;
	public float MaxRotationSpeed = 5.0f;

	public float DragSpeedModifier = 0.1f;
	public float DragFalloff = 0.1f;

	private bool isRotating = false;
	private float rotationAngle = 0.0f;

	void Start () 
	{
	}
	
	/// <summary>
	/// rotationAngle acts as a speed that is scaled by deltaTime, while MoveTowards steps it by
	/// DragFalloff per frame rather than per second. Example: a drag delta of 80 px sets -8, which
	/// is clamped to -5 and then stepped to -4.9 in the same frame.
	/// </summary>
	void Update () 
	{
		if(isRotating)
		{
			rotationAngle = Mathf.Clamp(rotationAngle, -MaxRotationSpeed, MaxRotationSpeed);
			rotationAngle = Mathf.MoveTowards(rotationAngle, 0, DragFalloff);
		}
		else
		{
			rotationAngle = Mathf.MoveTowards(rotationAngle, BaseRotationSpeed, DragFalloff);
		}

		transform.RotateAround(transform.up, rotationAngle * Time.deltaTime);
	}

	void OnEnable()
	{
		FingerGestures.OnDragBegin += onDragBegin;
		FingerGestures.OnDragMove += onDragMove;
		FingerGestures.OnDragEnd += onDragEnd;
	}

	void OnDisable()
	{
		FingerGestures.OnDragBegin -= onDragBegin;
		FingerGestures.OnDragMove -= onDragMove;
		FingerGestures.OnDragEnd -= onDragEnd;
	}

	private void onDragBegin(Vector2 fingerPos, Vector2 startPos)
	{
		RaycastHit hit = new RaycastHit();
		Ray ray = Managers.ScreenMgr.ActiveCamera.ScreenCamera.ScreenPointToRay(new Vector3(startPos.x, startPos.y, 0));
		if (Physics.Raycast(ray, out hit, 1000f))
		{
			if (hit.collider == HitBox)
			{
				isRotating = true;
			}
		}
	}

	private void onDragMove(Vector2 fingerPos, Vector2 delta)
	{
		if(isRotating)
		{
			rotationAngle = delta.x * -DragSpeedModifier;			
		}
	}

	private void onDragEnd(Vector2 fingerPos)
	{
		isRotating = false;
	}
}
