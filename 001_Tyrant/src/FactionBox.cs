/*
 * Grid cell for one faction. UpdateElement stores the faction, colours the panel amber when it
 * matches the popup's selected faction and grey otherwise, and fills in the image and name. A tap
 * passes the faction back to the popup.
 */
using UnityEngine;
using Tyrant;
using Tyrant.Data;
using Tyrant.Utils;

public class FactionBox : SwipeElement {
	public tk2dSprite image;
	public tk2dTextMesh nameLabel;
	public FactionPopup factionPopup;
	
	protected ServiceFactionData factionData;
	
	public override void UpdateElement(int index, DataObject data) {
		_index = index;
		factionData = data as ServiceFactionData;
		
		tk2dSlicedSprite panel = GetComponent<tk2dSlicedSprite>();
		if (panel != null) {
			if (factionPopup.getSelectedFaction () == factionData.id) {
				Managers.Sprite.SwapSprite(panel, TSprite.UI, "generic_button_amber");
			} else {
				Managers.Sprite.SwapSprite(panel, TSprite.UI, "generic_button_grey");
			}
			panel.Build();
		}
		
		Managers.Sprite.SwapSprite (image, TSprite.UI, factionData.picture);
		nameLabel.text = ""+factionData.name;
	}
	
	public void onTapped() {
		factionPopup.onFactionTapped(factionData);
	}
}
