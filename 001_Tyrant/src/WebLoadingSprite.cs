using UnityEngine;

[RequireComponent(typeof(tk2dSprite))]
[AddComponentMenu("Tyrant/UI/Web Loading Sprite")]
public class WebLoadingSprite : MonoBehaviour {
    protected GameObject _webSprite = null;
	protected string _webImage = null;

	private tk2dSprite _spriteComponent;
	protected tk2dSprite _sprite
	{
		get
		{
			if (_spriteComponent == null)
			{
				_spriteComponent = GetComponent<tk2dSprite>();
			}
			return _spriteComponent;
		}
	}

	public void SetSprite(TSprite spriteType, string name, string webImage, bool cached=true)
	{
		// Returns early only when the same non-empty image is requested again. An empty request
		// always falls through, so the default sprite is reapplied each time.
		if( !string.IsNullOrEmpty(webImage) && webImage == _webImage )
		{
			// Same sprite as last time
			return;
		}

		_webImage = webImage;
		// Destroys the previously downloaded sprite before anything new is shown, so only one web
		// sprite is ever parented here.
		ClearWebSprite();

		if( !string.IsNullOrEmpty(webImage) )
		{
			// Loading web sprite
			Managers.Sprite.SwapSprite(_sprite, TSprite.UI, "black_pixel");
			if(cached)
			{
				Managers.Sprite.LoadCachedSprite(webImage, ImageLoaded);
			}
			else
			{
				Managers.Sprite.LoadWebSprite(webImage, ImageLoaded);
			}
		}
		else
		{
			// Using default sprite
			Managers.Sprite.SwapSprite(_sprite, spriteType, name);
		}
	}

	// This is called when a custom unit image has been downloaded from the web
	private void ImageLoaded(GameObject sprite)
	{
		// A download that was asked for earlier may have finished first; only one stays.
		ClearWebSprite();
		sprite.transform.parent = this.transform;
		sprite.transform.localPosition = Vector3.zero;
		// Done loading images
		_webSprite = sprite;
	}

	private void ClearWebSprite()
	{
		if(_webSprite != null)
		{
			// The downloaded sprite carries its own collection object, which is destroyed along
			// with it.
			tk2dSpriteCollectionData collection = _webSprite.GetComponent<tk2dSprite>().Collection;
			if(collection != null)
			{
				GameObject.Destroy(collection.gameObject);
			}
			GameObject.Destroy(_webSprite);
			_webSprite = null;
		}
	}

	void OnDestroy()
	{
		ClearWebSprite();
	}
}
