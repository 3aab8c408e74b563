using UnityEngine;

/// <summary>
/// The store screen's item strip: hands the store's tiles to the grid once the grid is ready and
/// again whenever the store rebuilds its list (STORE_GRID_READY, STORE_ITEMS_REFRESHED).
/// </summary>
public class StoreBanner : MonoBehaviour
{
	public StoreController store;
	public StoreGrid grid;

	void Awake()
	{
		Messenger.AddListener("STORE_GRID_READY", onItemsRefreshed);
		Messenger.AddListener("STORE_ITEMS_REFRESHED", onItemsRefreshed);
	}

	void OnDestroy()
	{
		Messenger.RemoveListener("STORE_GRID_READY", onItemsRefreshed);
		Messenger.RemoveListener("STORE_ITEMS_REFRESHED", onItemsRefreshed);
	}

	public void onItemsRefreshed()
	{
		grid.SetData(store.getStoreItems());
	}
}
