using UnityEngine;

public class TextureScroller : MonoBehaviour
{
	private float _xOffset = 0;
	private float _yOffset = 0;
	public float horScrolling = 0.5f;
	public float vertScrolling = 0.5f;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Divided by 10, so the default 0.5 scrolls 0.05 texture units per second.
		_xOffset += Time.deltaTime * horScrolling/10f;
		_yOffset += Time.deltaTime * vertScrolling/10f;
		
		this.renderer.material.mainTextureOffset = new Vector2 (_xOffset, _yOffset);
	}
}
