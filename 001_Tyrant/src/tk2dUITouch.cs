/*
 * Holds one touch's phase, finger ID, position, movement and time delta, either given directly or
 * copied from a Unity Touch. The setters are private, so values are set only in the constructors.
 */
using UnityEngine;

public struct tk2dUITouch
{
	public const int MOUSE_POINTER_FINGER_ID = 9999;

	/// <summary>
	/// The call to this() is needed because a struct constructor must initialize the auto-property
	/// backing fields before their setters can run.
	/// </summary>
	public tk2dUITouch(TouchPhase phase, int fingerID, Vector2 position, Vector2 deltaPosition, float deltaTime) : this()
	{
		this.phase = phase;
		this.fingerId = fingerID;
		this.position = position;
		this.deltaPosition = deltaPosition;
		this.deltaTime = deltaTime;
	}

	public tk2dUITouch(Touch touch) : this()
	{
		this.phase = touch.phase;
		this.fingerId = touch.fingerId;
		this.position = touch.position;
		this.deltaPosition = touch.deltaPosition;
		this.deltaTime = touch.deltaTime;
	}

	public TouchPhase phase { get; private set; }
	public int fingerId { get; private set; }
	public Vector2 position { get; private set; }
	public Vector2 deltaPosition { get; private set; }
	public float deltaTime { get; private set; }
	
	public override string ToString()
	{
		return phase.ToString () + "," + fingerId + "," + position + "," + deltaPosition + "," + deltaTime;
	}
}
