/*
 * Popup for choosing a unit's equipment. OpenPopup calls Refresh, which reads the item the unit's
 * deck card already has equipped, selects it, and reloads the grid. selectItem shows the chosen
 * item's thumbnail with either Remove (for the equipped item) or Equip (for any other item). Both
 * button handlers change the unit's equipment through the equipment manager and then close the
 * popup.
 */
using UnityEngine;

public class EquipmentPopup : Popup
{
    public HomeBaseController controller;
    public EquipmentGrid grid;

    public EquipmentThumbnail equipmentThumbnail;
    public GameObject equipButton;
    public GameObject removeButton;

    private ServiceEquipmentData selectedEquipment = null;

    /// <summary>
    /// Stays -1 until Refresh reads the card's EquipmentID.
    /// </summary>
    private int equipped_item_id = -1;
    private int unit_index = -1;

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    // Use this for initialization
    void Start()
    {
        // Each time the popup starts, the grid shows only items the unit can equip.
        grid.showAllBox.setSelected(false);
    }

    public void OpenPopup(int unit_index) {
        base.OpenPopup();
        Refresh(unit_index);
		Managers.Tutorial.SendEvent("popup", "equipment", "1");
    }

    public void Refresh(int unit_index) {
        this.unit_index = unit_index;
        // This must be set before selectItem runs, because selectItem compares against it to
        // choose between Remove and Equip.
        equipped_item_id = Managers.Deck.getCard(unit_index).EquipmentID;
        selectItem(equipped_item_id);
        grid.Load(unit_index);
        grid.ForceUpdate();
    }

    public void onRemoveTapped() {
        Managers.Equipment.unequipItem(unit_index);
        ClosePopup();
    }
    public void onEquipTapped() {
        // This is reached only from the Equip button, which selectItem shows only when
        // selectedEquipment was found.
        Managers.Equipment.equipItem(unit_index, selectedEquipment.EquipmentID);
        ClosePopup();
    }

    public void selectItem(int equipment_id)
    {
        // Both buttons are hidden first, so an unknown ID leaves neither button shown.
        equipButton.gameObject.SetActive(false);
        removeButton.gameObject.SetActive(false);
        selectedEquipment = Managers.Equipment.getEquipmentByID(equipment_id);
        if(selectedEquipment == null)
        {
            equipmentThumbnail.gameObject.SetActive(false);
            return;
        }
        equipmentThumbnail.gameObject.SetActive(true);
        equipmentThumbnail.Load(equipment_id);
        if(equipment_id == equipped_item_id)
        {            
            removeButton.gameObject.SetActive(true);
        }
        else
        {
            equipButton.gameObject.SetActive(true);
        }
    }
}
