/*
 * Shows the details of one card (stats, portrait, name, level and rarity colour) plus an equipment
 * slot for cards that can have one. LoadCard must run before setEquipment and onTapEquipment,
 * since both read the stored card. Tapping the slot opens the controller's equipment popup for
 * that card's unit index.
 */
using UnityEngine;
using Tyrant.Utils;

public class UnitInfoPanel : MonoBehaviour
{
    public UnitPortrait portrait;
    public tk2dTextMesh nameLabel;
    public tk2dTextMesh levelLabel;
    public UnitStatPanel statPanel;
    public RarityIndicator rarityIndicator;
    
    public GameObject equipmentSlot;
    public tk2dTextMesh equipmentName;
    public tk2dSprite equipmentImage;
    
    public HomeBaseController controller;
    
    protected int equipment_id;
    protected ServiceCardData card;
    
    protected LocalTimer timer;

    public void LoadCard(ServiceCardData card)
    {
        // The card is stored first for setEquipment and onTapEquipment; the stat panel is passed
        // true on every screen except combat.
        this.card = card;        
        // Update the stats
		statPanel.load(card, !(Managers.ScreenMgr.CurrentScreen == TScreen.Combat));

        // Update the portrait image
        portrait.LoadCard(card.CardID);
        
        // Update name label
        if (nameLabel != null)
        {
            // The name comes from the catalog entry for the card id, not from the card data.
            nameLabel.text = Managers.Card.GetCardByID(card.CardID).Name;
        }

        // Update level label
        if (levelLabel != null)
        {       
            // The name and level labels are optional, while the portrait, stat panel and rarity
            // indicator are used without checks.
            levelLabel.text = "Level " + card.Level;
        }
        
        // Update rarity indicator bar (coloring)
        rarityIndicator.setRarity(Managers.Card.getCardRarity(card.CardID));
    }
    
    public void LoadCard(int card_id)
    {
        LoadCard(new ServiceCardData(card_id));
    }
    
    public void setEquipment(int equipment_id)
    {
        // Hidden when the card has neither a positive unit index nor an equipment id; the
        // equipment shown is looked up from the argument, not from the card.
        if (card.UnitIndex <= 0 && card.EquipmentID <= 0)  // No equipment placeholder
        {
            equipmentSlot.gameObject.SetActive(false);
            return;
        }
        
        equipmentSlot.gameObject.SetActive(true);

        ServiceEquipmentData equipment = Managers.Equipment.getEquipmentByID(equipment_id);
        
        if (equipment == null)
        {
            // When no equipment is found for the id, the slot shows an Equip prompt with no image.
            equipmentName.text = "Equip";
            equipmentImage.gameObject.SetActive(false);
        }
        else
        {
            equipmentName.text = equipment.Name;
            Managers.Sprite.SwapSprite(equipmentImage, TSprite.UI, equipment.Image);
            equipmentImage.gameObject.SetActive(true);
        }
    }
    
    public void onTapEquipment()
    {
        controller.equipmentPopup.OpenPopup(card.UnitIndex);
    }
}
