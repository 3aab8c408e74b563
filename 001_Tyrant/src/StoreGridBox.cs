/*
 * Draws one store tile and handles taps on it. UpdateElement first resets the shared visuals,
 * because elements are reused. It then fills the tile from either WarBondData or StoreData, picks
 * one image source, dims locked or side tiles and starts any countdown. Update refreshes the
 * countdown once per second while endTime is positive, and updateTime hides the tile once the time
 * is past. OnTapped broadcasts a war bond selection, buys by ItemID, or opens the war bond popup.
 */
using System;
using System.Collections;
using Tyrant.Data;
using UnityEngine;
using Tyrant.Utils;

public class StoreGridBox : SwipeElement
{	
    public tk2dSprite image;
	public tk2dSprite wbIcon;
	public tk2dSprite costIcon;
	public tk2dSprite discountRibbon;
	public tk2dSprite specialIcon;
	public GameObject timeLeftRibbon;
	public tk2dTextMesh titleLabel;
	public tk2dTextMesh costLabel;
	public tk2dTextMesh discountLabel;
	public tk2dTextMesh timeLeftLabel;
	public tk2dTextMesh factoryReqLabel;
	public tk2dSprite blackOut;
	public Transform meshTransform;

    public StoreController storeController;

	/// <summary>
	/// Borrowed from Managers.meshPool and returned before the tile shows other data.
	/// </summary>
	private GameObject mesh;
	
	/// <summary>
	/// Measured against Managers.GameTime.seconds; zero or less means no countdown.
	/// </summary>
	private double endTime;
	
	private StoreData storeData;
	
	private bool isWarBondPackage;
	
	private WarBondData wbData;
	
	/// <summary>
	/// Seconds left until the next countdown label refresh.
	/// </summary>
	private float updateTimer;
	
	/// <summary>
	/// Throttles label updates. At about 60 frames per second, updateTime runs roughly every 60
	/// frames.
	/// </summary>
	private void Update() {
		if(endTime > 0) {
			updateTimer -= Time.deltaTime;
			
			if(updateTimer <= 0) {
				updateTimer = 1;
				updateTime();
			}
		}
	}
	
	public override void UpdateElement(int index, DataObject data)
	{
		
		// Ribbon and icons are switched off first so nothing from the element's previous data
		// stays visible.
		if(timeLeftRibbon != null) {
			timeLeftRibbon.gameObject.SetActive(false);
		}
		
		discountRibbon.gameObject.SetActive(false);
		specialIcon.gameObject.SetActive(false);
		costIcon.gameObject.SetActive(false);
		Managers.Sprite.SwapSprite(GetComponent<tk2dSprite>(), TSprite.UI, "button_tile_store_item");
		string discountRibbonName, specialIconName;
		
		if(data.GetType() == typeof(WarBondData)) {
			wbData = (WarBondData)data;
			isWarBondPackage = true;
			
			wbIcon.gameObject.SetActive(true);
			
			titleLabel.text = string.Empty + wbData.WarBondAmount;
            costLabel.text = string.Empty + wbData.WarBondCost;
			
			specialIconName = wbData.SpecialIcon;
			discountRibbonName = wbData.Discount;
			endTime = wbData.EndTime;
			
            Managers.Sprite.SwapSprite(image, TSprite.UI, wbData.WarBondIcon);
		} else {
			
			
			storeData = (StoreData)data;
			isWarBondPackage = false;
			wbIcon.gameObject.SetActive(false);
            if (storeData.Bundle != null && storeData.Bundle.Length > 0)
            {
                // Re-reads the bundle price from IAP at bind time, overwriting Cost, so the tile
                // shows the latest price IAP reports.
                storeData.Cost = Managers.IAP.getBundleCost(storeData.Bundle);
            }
			
			titleLabel.text = string.Empty + storeData.ItemTitle;
			costLabel.text = string.Empty + storeData.Cost;
			if(!string.IsNullOrEmpty(storeData.CostIcon)) {
				Managers.Sprite.SwapSprite(costIcon, TSprite.UI, storeData.CostIcon);
				costIcon.gameObject.SetActive(true);
			} else {
				costIcon.gameObject.SetActive(false);
			}
			
			specialIconName = storeData.SpecialIcon;
			discountRibbonName = storeData.DiscountString;
			endTime = storeData.EndTime;
			
			// Resets scale and destroys children left by earlier data, such as an animated prefab
			// or a web sprite, so images don't stack.
			image.scale = Vector3.one;
			foreach(Transform t in image.transform) {
				UnityEngine.Object.Destroy(t.gameObject);
			}
			
			if(mesh != null) {
				Managers.meshPool.releaseMesh(mesh);
				mesh = null;
			}
			
			if(!string.IsNullOrEmpty(storeData.AnimImage)) {
				Managers.Sprite.SwapSprite(image, TSprite.UI, "black_pixel");
				// Loads the prefab from Resources under "Game Objects/Store/" plus the animation
				// name.
				Transform newImage = (Transform)UnityEngine.Object.Instantiate(Resources.Load("Game Objects/Store/"+storeData.AnimImage, typeof(Transform)));
				newImage.parent = image.transform;
				newImage.localPosition = Vector3.zero;
				
			} else if(!string.IsNullOrEmpty(storeData.WebImage)) {
				Managers.Sprite.SwapSprite(image, TSprite.UI, "black_pixel");
				Managers.Sprite.LoadCachedSprite(storeData.WebImage, ImageLoaded, true);
			} else if(!string.IsNullOrEmpty(storeData.MeshName)) {
				
				// The pooled mesh is parented under meshTransform with a reset transform and spun
				// by a Rotate component.
				mesh = Managers.meshPool.getMesh("crate/"+storeData.MeshName, "crate/basic_crate");
				mesh.transform.parent = meshTransform;
				mesh.transform.localScale = Vector3.one;
				mesh.transform.localPosition = Vector3.zero;
				mesh.transform.localRotation = Quaternion.identity;
				mesh.AddComponent<Rotate>();
					
				
			} else {
				Managers.Sprite.SwapSprite(image, TSprite.UI, storeData.ItemImage);
				if(image != null) {
					Bounds imageBounds = image.GetBounds();
					// Large sprites are shrunk. Anything over 320 wide or 250 high becomes half
					// size; over 250 or 200, three quarters. For example, 300x180 becomes 0.75.
					if(imageBounds.size.x > 320 || imageBounds.size.y > 250) {
						image.scale = new Vector3(0.5f,0.5f,0.5f);
					} else if(imageBounds.size.x > 250 || imageBounds.size.y > 200) {
						image.scale = new Vector3(0.75f,0.75f,0.75f);
					}
				}
			}
		}
		
		
		// Locked when the item's FactoryLevelReq exceeds the PlayerTree upgrade level; the price
		// is hidden and the tile dimmed.
		if(storeData != null && storeData.FactoryLevelReq > Managers.Upgrade.getUpgradeLevel(UpgradeType.PlayerTree)) {
			blackOut.gameObject.SetActive(true);
			factoryReqLabel.gameObject.SetActive(true);
			costIcon.gameObject.SetActive(false);
			costLabel.gameObject.SetActive(false);
		} else {
			blackOut.gameObject.SetActive(false);
			if(factoryReqLabel != null) {
				factoryReqLabel.gameObject.SetActive(false);
			}
			costLabel.gameObject.SetActive(true);
		}
		
		if(endTime > 0) {
			timeLeftRibbon.gameObject.SetActive(true);
			updateTimer = 1;
			// Called once now so the label shows at bind time rather than a second later.
			updateTime();
		}
		if(specialIconName != null && specialIconName.Length > 0) {
			specialIcon.gameObject.SetActive(true);
			Managers.Sprite.SwapSprite(specialIcon, TSprite.UI, specialIconName);
		}
	
		// Tiles at the side of the swipe are always dimmed and ignore taps.
		if(_isSide) {
			blackOut.gameObject.SetActive(true);
		} else {

		}


		TutorialElement te = gameObject.GetComponent<TutorialElement>();
		if(te != null && storeData != null) {
			te.ElementID = "storeItem."+storeData.ItemID;
		}
	}
	
	private void updateTime() {
		// Truncated to whole seconds. Only a negative result hides the tile, so a remaining time
		// of exactly 0 still shows.
		long time = (long)(endTime - Managers.GameTime.seconds);
		if(time < 0) {
			this.gameObject.SetActive(false);
		} else {
			timeLeftLabel.text = string.Empty + FormatUtils.TimeDigital(time);
		}
	}
	
	private void ImageLoaded(GameObject sprite) {
		sprite.transform.parent = image.transform;
		sprite.transform.localPosition = Vector3.zero;
		
		tk2dSprite ts = sprite.GetComponent<tk2dSprite>();
		Bounds imageBounds = ts.GetBounds();
		// Web sprites use tighter height limits, 200 and 140, than the 250 and 200 used for static
		// images.
		if(imageBounds.size.x > 320 || imageBounds.size.y > 200) {
			ts.scale = new Vector3(0.5f,0.5f,0.5f);
		} else if(imageBounds.size.x > 250 || imageBounds.size.y > 140) {
			ts.scale = new Vector3(0.75f,0.75f,0.75f);
		}
	}
	
	public override void OnTapped()
	{
		if(_isSide) {
		} else {
			if(isWarBondPackage) {
				Messenger<WarBondData>.Broadcast("STORE_WB_ITEM_SELECTED", wbData);
			} else if(storeData.ItemID > 0) {
				storeController.BuyStoreItem(storeData.ItemID);
			} else {
				storeController.AddWarBondsTapped();
			}
			// The target scale is captured before the 8% bump below, so the tile pops larger and
			// then tweens back over 0.1 seconds.
			Hashtable args = new Hashtable();
			args.Add("scale", transform.localScale);
			args.Add("time", 0.1);
			iTween.ScaleTo(gameObject, args);
			transform.localScale *= 1.08f;
		}
	}
}
