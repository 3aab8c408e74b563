/*
 * Shows a unit's health as a current value, a "/max" label and a progress bar, and mirrors its
 * frame to face either side.
 */
using UnityEngine;
using System;

public class CombatInfoTooltip : MonoBehaviour {
    [Serializable]
    private class HealthLevel {
        public int HealthCap = 30;
        public float Divisor = 5;
        public Color BarColor = Color.black;
    }

    public tk2dTextMesh healthLabel;
    public tk2dTextMesh maxHealthLabel;
    public ProgressBar healthBar;
    public tk2dSprite frame;
    public GameObject healthPanel;

    [SerializeField]
    private HealthLevel[] HealthLevels = new HealthLevel[0];

    public void update(int health, int maxHealth) {
        // Negative health is shown and passed to the bar as 0, so -5 displays "0".
        if (health < 0) { health = 0; }
        
        if (healthLabel != null) {
            healthLabel.text = "" + health;
        }
        if (maxHealthLabel != null) {
            maxHealthLabel.text = "/" + maxHealth;
        }
        
        healthBar.SetValue(health, maxHealth);
        // The health panel is shown only while the unit is damaged. At or above max health it is
        // hidden.
        healthPanel.SetActive(health < maxHealth);

        float divisor = 0f;
        Color barColor = Color.black;
        for (int i = 0; i < HealthLevels.Length; i++) {
            divisor = HealthLevels[i].Divisor;
            barColor = HealthLevels[i].BarColor;

            if (HealthLevels[i].HealthCap > maxHealth) {
                break;
            }
        }
    }

    /// <summary>
    /// Only the pre-damage value is displayed; the health argument is not read.
    /// </summary>
    public void update(int health, int maxHealth, int preDamageHealth) {
        update(preDamageHealth, maxHealth);
    }

    /// <summary>
    /// When attacker is true, the frame is unmirrored at the origin. When it is false, the frame is
    /// flipped horizontally with a -1 x scale and shifted 15 units left along local x.
    /// </summary>
    public void setDirection(bool attacker) {
        if (attacker) {
            if (frame != null) {
                frame.transform.localScale = Vector3.one;
                frame.transform.localPosition = Vector3.zero;
            }
        }
        else if (frame != null) {
            frame.transform.localScale = new Vector3(-1, 1, 1);
            frame.transform.localPosition = new Vector3(-15, 0, 0);
        }
    }
}
