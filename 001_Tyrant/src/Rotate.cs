using UnityEngine;

public class Rotate : MonoBehaviour {

    public float speed = -10.0f; // speed in degrees per second
	protected bool rotating = true;
	
	/// <summary>
	/// Pauses or resumes the spin about the object's local up axis.
	/// </summary>
	public void setEnabled(bool rotating)
	{
		this.rotating = rotating;
	}

	// Use this for initialization
    void Start()
    {
    }

	// Update is called once per frame
    void Update()
    {
		if(rotating)
			transform.Rotate(Vector3.up, speed * Time.deltaTime);
    }
}
