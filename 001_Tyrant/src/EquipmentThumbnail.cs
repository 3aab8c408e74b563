/*
 * Fills one equipment card from the record for an equipment ID. The card shows the image, the
 * rarity star frame, the attack and defense bonuses, the name and an optional skill bonus. Load
 * stores the ID and then calls updateFrameSlot, which reads that stored ID to pick the star
 * sprite. Subclasses can override GetSkillIconSprite to choose a different skill icon.
 */
using UnityEngine;

public class EquipmentThumbnail : MonoBehaviour
{
    public GameObject frameSlot;
    public tk2dTextMesh nameLabel;
    public tk2dTextMesh attackLabel;
    public tk2dTextMesh defenseLabel;
    public tk2dSprite image;
    public SkillDisplay skillSlot;
    public tk2dSprite rarityImage;

    protected int equipment_id = -1;
    protected int uid = -1;

    protected bool dragEnabled = true;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    protected void updateFrameSlot() {
        if (rarityImage != null) {
            int rarity = Managers.Equipment.getEquipmentRarity(equipment_id);
            // Rarity 3 gives the sprite name "stars_lv3".
            string sprite_frame = "stars_lv" + rarity;
            Managers.Sprite.SwapSprite(rarityImage, TSprite.UI, sprite_frame);
        }
    }

    public void Load(int equipment_id)
    {        
        ServiceEquipmentData data = Managers.Equipment.getEquipmentByID(equipment_id);
        // If the ID is unknown, the card keeps whatever it showed before, and equipment_id keeps
        // its previous value.
        if (data == null) { 
            Debug.LogWarning("Cannot find equipment id=" + equipment_id);
            return;
        }
        // This must be set before updateFrameSlot, which reads the field rather than taking a
        // parameter.
        this.equipment_id = equipment_id;
        Managers.Sprite.SwapSprite(image, TSprite.UI, data.Image);
        updateFrameSlot();		
		// Both labels are hidden first, so a bonus of zero or less leaves its label hidden and
		// clears any value left from a previous Load.
		attackLabel.gameObject.SetActive(false);
        defenseLabel.gameObject.SetActive(false);
        if (data.AttackBonus > 0)
        {
            attackLabel.gameObject.SetActive(true);
            attackLabel.text = "+" + data.AttackBonus;
        }
        if (data.DefenseBonus > 0)
        {
            defenseLabel.text = "+" + data.DefenseBonus;
            defenseLabel.gameObject.SetActive(true);
        }
        // Concatenating with "" turns a null name into an empty string.
        nameLabel.text = "" + data.Name;
        if (data.SkillBonus != null) {
            skillSlot.SetSkill(GetSkillIconSprite(data.SkillBonus.SkillID), "+" + data.SkillBonus.X);
            skillSlot.Refresh();
        } else {
            // With no skill bonus, the slot is reset so it does not keep an earlier item's skill.
            skillSlot.Reset();
        }
    }

    protected virtual string GetSkillIconSprite(string skillName)
    {
        return Managers.Card.getSkillIcon(skillName);
    }

    public int getEquipmentID() {
        return equipment_id;
    }
}
