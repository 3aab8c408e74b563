using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Swaps sprites within the game's sprite collections, and builds sprites from images on the web.
/// A downloaded sprite gets a collection object of its own, which its owner destroys with it.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Sprite Manager")]
public class SpriteManager : GameManager
{
	// One collection per TSprite value, in the enum's order: UI, Card, Map, Global.
	public tk2dSpriteCollectionData[] Collections;

	// Pixel sizes of the images downloaded so far, by URL.
	protected Dictionary<string, Vector2> _cache = new Dictionary<string, Vector2>();

	public override void Startup()
	{
		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	public void SwapSprite(tk2dBaseSprite sprite, TSprite collection, string spriteName)
	{
		if (sprite == null) return;

		int i = (int)collection;
		if (Collections != null && i < Collections.Length && Collections[i] != null)
		{
			sprite.SetSprite(Collections[i], spriteName);
		}
		else
		{
			sprite.SetSprite(spriteName);
		}
	}

	/// <summary>
	/// Like LoadWebSprite, but an image already downloaded is not fetched again. With relative
	/// set, url is a path under AppManager.ImageUrl.
	/// </summary>
	public void LoadCachedSprite(string url, Action<GameObject> onLoaded, bool relative = false)
	{
		if (relative) url = Managers.App.ImageUrl + url;

		if (_cache.ContainsKey(url))
		{
			onLoaded(MakeSprite(url, _cache[url]));
			return;
		}
		StartCoroutine(Download(url, onLoaded));
	}

	public void LoadWebSprite(string url, Action<GameObject> onLoaded)
	{
		StartCoroutine(Download(url, onLoaded));
	}

	protected IEnumerator Download(string url, Action<GameObject> onLoaded)
	{
		WWW www = new WWW(url);
		yield return www;

		if (www.error != null)
		{
			Debug.Log("Web sprite failed: " + url + " " + www.error);
			yield break;
		}

		_cache[url] = ImageSize(www.bytes);
		onLoaded(MakeSprite(url, _cache[url]));
	}

	protected GameObject MakeSprite(string url, Vector2 size)
	{
		string name = url.Substring(url.LastIndexOf('/') + 1);

		GameObject holder = new GameObject();
		holder.name = "web collection " + name;
		tk2dSpriteCollectionData collection = holder.AddComponent<tk2dSpriteCollectionData>();
		collection.spriteCollectionName = url;
		collection.spriteNames.Add(name);
		collection.spriteSizes.Add(size);

		GameObject go = new GameObject();
		go.name = name;
		go.AddComponent<tk2dSprite>().SetSprite(collection, 0);
		return go;
	}

	/// <summary>
	/// Width and height from a PNG header; zero for anything else.
	/// </summary>
	protected static Vector2 ImageSize(byte[] data)
	{
		if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
			return new Vector2(0f, 0f);
		return new Vector2(BigEndian(data, 16), BigEndian(data, 20));
	}

	static int BigEndian(byte[] d, int at)
	{
		return (d[at] << 24) | (d[at + 1] << 16) | (d[at + 2] << 8) | d[at + 3];
	}
}
