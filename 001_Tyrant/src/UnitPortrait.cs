using UnityEngine;

/// <summary>
/// The card's picture, large.
/// </summary>
public class UnitPortrait : MonoBehaviour
{
	public tk2dSprite image;

	public void LoadCard(int cardID)
	{
		Managers.Sprite.SwapSprite(image, TSprite.Card, Managers.Card.getCardPicture(cardID));
	}
}
