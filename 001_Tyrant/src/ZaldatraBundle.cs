using UnityEngine;
using System.Collections;

/// <summary>
/// One asset bundle, downloaded from {ZaldatraServerUrl}asset_bundles/{url or id}. There is no bundle
/// format to read: once the download has succeeded, loadAsset hands back an instance of the
/// resource of the asked name, or a new object with that name when there is none.
/// </summary>
public class ZaldatraBundle : MonoBehaviour
{
	private ServiceAssetBundleData _data;
	private bool _loading;
	private bool _loaded;

	public void init(ServiceAssetBundleData data)
	{
		_data = data;
		download();
	}

	private void download()
	{
		_loading = true;
		StartCoroutine(downloading());
	}

	private IEnumerator downloading()
	{
		// An absolute url is used as it is; otherwise the bundle sits under the server's asset_bundles/.
		string path = string.IsNullOrEmpty(_data.url) ? _data.id.ToString() : _data.url;
		WWW www = new WWW(path.Contains("://") ? path : Managers.App.ZaldatraServerUrl + "asset_bundles/" + path);
		yield return www;
		_loading = false;

		if (www.error != null)
		{
			Debug.LogError("asset bundle " + _data.id + " failed: " + www.error);
			yield break;
		}
		_loaded = true;
	}

	/// <summary>
	/// Downloads the bundle first when it is not loaded; the callback is not called if that fails.
	/// </summary>
	public IEnumerator loadAsset(string name, AssetBundleManager.CallbackAsset callback)
	{
		if (!_loaded && !_loading)
			download();
		while (_loading)
			yield return 0;
		if (!_loaded)
			yield break;

		Object resource = Resources.Load(name, typeof(GameObject));
		GameObject asset = resource != null ? (GameObject)Instantiate(resource) : new GameObject();
		asset.name = name;
		callback(name, asset.transform);
	}

	public bool isLoaded()
	{
		return _loaded;
	}

	public void unload()
	{
		_loaded = false;
	}
}
