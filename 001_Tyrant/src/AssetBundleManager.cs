/*
 * Keeps one ZaldatraBundle component per bundle id, built from the asset bundle list in the
 * initialization response, and sends asset loads and loaded checks through that id map. The map is
 * rebuilt at startup and on each INITIAL_DATA_UPDATED. Shutdown unloads every bundle and replaces
 * the map.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Tyrant/Managers/Asset Bundle Manager")]
public class AssetBundleManager : GameManager
{
	public delegate void CallbackAsset(string assetName, Transform asset);
	
	private List<ServiceAssetBundleData> _assetBundles;

	private Dictionary<int, ZaldatraBundle> bundleMap;

//-------------------------------------------------------------------------------
	#region Interface
	public override void Startup()
	{
		// The map has to exist before the first OnInitialDataUpdated call, because setupBundle
		// reads it.
		bundleMap = new Dictionary<int, ZaldatraBundle>();

		OnInitialDataUpdated();
		Messenger.AddListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);

		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		FlushMemory();
		// Bundles are unloaded first; the components added earlier remain on this GameObject after
		// the map is replaced.
		bundleMap = new Dictionary<int, ZaldatraBundle>();

		Messenger.RemoveListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
		_status = TManagerStatus.Shutdown;
	}
	#endregion

	#region Bundle Initialization

	private void OnInitialDataUpdated()
	{
		List<ServiceAssetBundleData> data = Managers.Initialization.LastResponse.assetBundles;
		if( data == null ) //Data was null if the initial data was loaded from the saved json file
		    return;

		// A null list returns above and keeps the previous list and bundles.
		_assetBundles = data;

		foreach( ServiceAssetBundleData item in _assetBundles )
		{
			setupBundle(item);
		}
	}

	private void setupBundle(ServiceAssetBundleData data)
	{
		// An id that is already mapped is skipped, so the first data seen for an id stays in use.
		if( !bundleMap.ContainsKey(data.id) )
		{
			// Setup bundles as components for tracking purposes
			ZaldatraBundle newBundle = gameObject.AddComponent<ZaldatraBundle>();
			newBundle.init(data);
			bundleMap[data.id] = newBundle;
		}
	}

	private ZaldatraBundle getBundle(int bundleID)
	{
		if(!bundleMap.ContainsKey(bundleID))
		{
			// An unknown id is logged and gives null; loadAsset then returns without calling back,
			// and isBundleLoaded returns false.
			SynCore._Log<SynCore.SLog.Assets>.Error(1, bundleID);
			return null;
		}
		return bundleMap[bundleID];
	}
	#endregion

	#region Asset Loading
	public void loadAsset(string name, int bundleID, CallbackAsset callback)
	{
		ZaldatraBundle bundle = getBundle(bundleID);
		if(bundle == null) return;

		//Load the bundle if you need some resources
		StartCoroutine( bundle.loadAsset(name, callback) );
	}

	public bool isBundleLoaded(int bundleID)
	{
		ZaldatraBundle bundle = getBundle(bundleID);
		if(bundle == null) return false;

		return bundle.isLoaded();
	}

	public void FlushMemory()
	{
		foreach (KeyValuePair<int, ZaldatraBundle> item in bundleMap)
		{
			item.Value.unload();
		}
    }
    #endregion
}
