/*
 * Picks a frame material for a card, unitframe1 when its CardID is positive and unitframe_off
 * otherwise, and shows the card's level against its max level, hiding the indicator for a null
 * card or id 0.
 */
using UnityEngine;

public class UnitFrame : MonoBehaviour
{
    public LevelIndicator levelIndicator;
    protected GameObject rarityRing;

    public void setCard(ServiceCardData card)
    {
        Renderer renderer = GetComponent<Renderer>();
        
        if (renderer == null)
        {
            // Without a Renderer nothing is changed, not even the level indicator.
            return;
        }
        
        // Set the material based on whether there is a card.
        string material = "unitframe_off";

        if (card != null && card.CardID > 0)
        {
            material = "unitframe1";
        }
                
        Material mat = Resources.Load("Materials/" + material, typeof(Material)) as Material;
        
        // If the material fails to load, the previous one stays.
        if (mat != null)
        {
            renderer.material = mat;
        }
        
        if (rarityRing != null)
        {
            // Any existing rarity ring object is destroyed each time a card is set.
            Destroy(rarityRing);
        }
        
        if (levelIndicator != null)
        {
            if (card == null || card.CardID == 0)
            {
                levelIndicator.gameObject.SetActive(false);
            }
            else
            {
                levelIndicator.setLevel(card.Level, Managers.Card.getMaxLevel(card.CardID));
                levelIndicator.gameObject.SetActive(true);
            }
        }
    }
}
