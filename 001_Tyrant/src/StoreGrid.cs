/*
 * StoreData is a flat display record that StoreController.OnItemsUpdated fills and StoreGridBox
 * reads. StoreGrid is the SwipeGrid that lays a list of them out.
 */
using System.Collections.Generic;
using Tyrant.Data;
using Tyrant.Utils;
using UnityEngine;

public class StoreData : DataObject {
	
	public string ProductID {get;set;}
	public string ItemTitle {get;set;}
	public string Cost {get;set;}
	public string CostIcon {get;set;}
	public string ItemImage {get;set;}
	public string WebImage {get;set;}
	public string AnimImage {get;set;}
	public double EndTime {get;set;}
	public string DiscountString {get;set;}
	public string Bundle {get;set;}
	public string SpecialIcon {get;set;}
	public string MeshName {get;set;}
	public bool IsWarBondPackage {get;set;}
	public int FactoryLevelReq {get;set;}
	public int ItemID {get;set;}
	
}

public class StoreGrid : SwipeGrid {

	
	
	private void Awake() {
	}
	
	protected override void Start () {
		base.Start();
		
		// Announces to listeners that the grid exists, after the base setup has run.
		Messenger.Broadcast("STORE_GRID_READY");
		Managers.Tutorial.SendEvent("loadedStoreItem", "1");
	}
	
	private void OnDestroy() {
	}
	
	public void RefreshData(){
		
	}
	
	/// <summary>
	/// Replaces the data source and marks it dirty before ForceUpdate, so the elements rebind
	/// immediately instead of waiting for a later update.
	/// </summary>
	public void SetData(List<DataObject> items) {
		_dataSource = items;
		_dirty = true;

		ForceUpdate();
	}
	
}
