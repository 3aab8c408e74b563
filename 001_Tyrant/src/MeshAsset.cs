using UnityEngine;

/// <summary>
/// A unit's mesh. Units found in Resources are instanced at once through the mesh pool; a unit
/// kept in a loaded asset bundle gets an empty holder at once, and the bundle's mesh is put
/// under it when it arrives, so getGameObject never returns null after loadMesh.
/// </summary>
public class MeshAsset
{
	protected GameObject gameObject;

	public void loadMesh(string meshName, int bundleID, Transform parent)
	{
		if (gameObject != null)
		{
			Object.Destroy(gameObject);
		}

		if (bundleID > 0 && Managers.AssetBundles.isBundleLoaded(bundleID))
		{
			gameObject = new GameObject();
			gameObject.name = meshName;
			attach(gameObject.transform, parent);
			Managers.AssetBundles.loadAsset(meshName, bundleID, onBundleMesh);
		}
		else
		{
			gameObject = Managers.Card.instantiateMesh(meshName);
			attach(gameObject.transform, parent);
		}
	}

	public GameObject getGameObject()
	{
		return gameObject;
	}

	protected void onBundleMesh(string assetName, Transform asset)
	{
		// The unit may have been destroyed while the bundle was loading.
		if (gameObject == null)
		{
			Object.Destroy(asset.gameObject);
			return;
		}

		attach(asset, gameObject.transform);

		// The holder was already moved to the battle layer; the late mesh joins it.
		foreach (Transform t in asset.gameObject.GetComponentsInChildren<Transform>(true))
		{
			t.gameObject.layer = gameObject.layer;
		}
	}

	private static void attach(Transform mesh, Transform parent)
	{
		mesh.parent = parent;
		mesh.localPosition = Vector3.zero;
		mesh.localScale = Vector3.one;
		if (parent != null)
		{
			mesh.rotation = parent.rotation;
		}
	}
}
