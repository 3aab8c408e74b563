/*
 * Builds the equipment list shown in a swipe grid for one unit. It filters all equipment by
 * ownership, Rarity and whether the unit can equip it, sorts the result and passes it to
 * RefreshData. The show-all box drops the can-equip test.
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant.Utils;

public class EquipmentGrid : SwipeGrid
{
    public int Rarity = 0;
    public CheckBox showAllBox;

    protected int unit_index = 0;

    /// <summary>
    /// Reloads with the unit index stored by the last Load, so Load must have run before the box is
    /// toggled.
    /// </summary>
    public void onToggleCheckBox() {
        showAllBox.setSelected(!showAllBox.isSelected());
        Load(unit_index);
        _dirty = true;
    }

    public void Load(int unit_index) {
        this.unit_index = unit_index;
        List<Tyrant.Utils.DataObject> equipment_list = new List<Tyrant.Utils.DataObject>();
        List<ServiceEquipmentData> eq_list = Managers.Equipment.getEquipmentData();
        foreach (var e in eq_list) {
            int num_own = Managers.Inventory.getNumOwned(e.EquipmentID);
            if ((num_own > 0 && Rarity == 0) || Managers.Equipment.getEquipmentRarity(e.EquipmentID) == Rarity) {
                if (showAllBox.isSelected() || Managers.Equipment.canEquipItem(unit_index, e.EquipmentID)) {
                    equipment_list.Add(e);
                }
            }
        }

        equipment_list.Sort((Tyrant.Utils.DataObject i1, Tyrant.Utils.DataObject i2) => {
            ServiceEquipmentData i1_data = (ServiceEquipmentData)i1;
            ServiceEquipmentData i2_data = (ServiceEquipmentData)i2;
            // Rarity outranks ID while IDs stay below 10000: rarity 3 with ID 42 gives 30042,
            // which comes before rarity 2 with ID 9001 at 29001. Comparing rarity2 to rarity1
            // makes the order highest first.
            int rarity1 = Managers.Equipment.getEquipmentRarity(i1_data.EquipmentID) * 10000 + i1_data.EquipmentID;
            int rarity2 = Managers.Equipment.getEquipmentRarity(i2_data.EquipmentID) * 10000 + i2_data.EquipmentID;
            return rarity2.CompareTo(rarity1);
        });
        RefreshData(equipment_list);
    }
}
