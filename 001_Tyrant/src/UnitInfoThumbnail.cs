using UnityEngine;
using System.Collections.Generic;
using Tyrant.Data;
using Tyrant.Utils;

/// <summary>
/// Card thumbnail: picture, name, frame and level, attack, health, cost and skills of one card. It
/// takes its own taps, broadcast as UNIT_TAPPED(unit index, combat card UID), and is what
/// UnitDragController drags; switching the component off (LockUI) stops both.
/// </summary>
public class UnitInfoThumbnail : MonoBehaviour
{
	public GameObject frameSlot;
	public UnitFrame frame;
	public tk2dSprite image;
	public tk2dTextMesh nameLabel;
	public tk2dTextMesh attackLabel;
	public tk2dTextMesh healthLabel;
	public tk2dTextMesh costLabel;
	public RarityIndicator rarityIndicator;
	public SkillDisplay[] skillSlots = new SkillDisplay[0];
	public float DragScale = 1.1f;

	public ServiceCardData card { get; protected set; }

	protected int unitIndex;
	protected int uid;
	protected int slotID = -1;
	protected bool dragEnabled = true;
	protected CombatEntity entity;
	protected Vector3 _scale;

	protected void OnEnable()
	{
		FingerGestures.OnFingerTap += onFingerTap;
	}

	protected void OnDisable()
	{
		FingerGestures.OnFingerTap -= onFingerTap;
	}

	public void LoadCard(ServiceCardData card)
	{
		this.card = card;
		unitIndex = card == null ? 0 : card.UnitIndex;
		uid = 0;
		entity = null;
		show();
	}

	/// <summary>
	/// Shows the player's own unit with that inventory index.
	/// </summary>
	public void Refresh(int unitIndex)
	{
		LoadCard(Managers.Deck.getCard(unitIndex));
		this.unitIndex = unitIndex;
	}

	/// <summary>
	/// Shows a card in the combat hand; getUID then gives its card UID.
	/// </summary>
	public void Refresh(ServiceCombatCardMapData card)
	{
		LoadCard(card);
		uid = card.CardUID;
	}

	public void Clear()
	{
		LoadCard(null);
	}

	protected void show()
	{
		bool hasCard = card != null && card.CardID > 0;
		image.gameObject.SetActive(hasCard);
		if (frame != null)
			frame.setCard(card);
		if (!hasCard)
		{
			attackLabel.text = string.Empty;
			healthLabel.text = string.Empty;
			if (nameLabel != null)
				nameLabel.text = string.Empty;
			if (costLabel != null)
				costLabel.text = string.Empty;
			setSkills(null);
			return;
		}

		int id = card.CardID;
		// Display-only cards may carry no level; they show level 1.
		int level = card.Level > 0 ? card.Level : 1;
		Managers.Sprite.SwapSprite(image, TSprite.Card, Managers.Card.getCardPicture(id));
		if (nameLabel != null)
			nameLabel.text = Managers.Card.getCardName(id);
		if (costLabel != null)
			costLabel.text = "" + Managers.Card.getCardCost(id, level);
		if (rarityIndicator != null)
			rarityIndicator.setRarity(Managers.Card.getCardRarity(id));
		attackLabel.text = "" + Managers.Card.getCardAttack(id, level);
		healthLabel.text = "" + Managers.Card.getCardHealth(id, level);
		CardLevelStats stats = Managers.Card.GetCardStats(id, level);
		setSkills(stats == null ? null : stats.Skills);
	}

	protected void setSkills(List<CardSkill> skills)
	{
		for (int i = 0; i < skillSlots.Length; i++)
		{
			if (skills != null && i < skills.Count)
			{
				skillSlots[i].SetSkill(Managers.Card.getSkillIcon(skills[i].SkillID), skills[i].X > 0 ? "" + skills[i].X : string.Empty);
				skillSlots[i].Refresh();
			}
			else
			{
				skillSlots[i].Reset();
			}
		}
	}

	/// <summary>
	/// Combat detail mode: attack and health follow the unit on the field.
	/// </summary>
	public void setCombatEntity(CombatEntity e)
	{
		entity = e;
		refreshStats();
	}

	public void refreshStats()
	{
		if (entity == null)
			return;
		attackLabel.text = "" + entity.getDamage();
		healthLabel.text = entity.getHealth() + "/" + entity.getMaxHealth();
	}

	public int getUnitIndex()
	{
		return unitIndex;
	}

	public int getUID()
	{
		return uid;
	}

	public int getSlotID()
	{
		return slotID;
	}

	public void setSlotID(int slotID)
	{
		this.slotID = slotID;
	}

	public void setDragEnabled(bool enabled)
	{
		dragEnabled = enabled;
	}

	/// <summary>
	/// Names this thumbnail for the tutorial arrows ("squadSlot.N", "card.N").
	/// </summary>
	public void setTutorialElement(string elementID, TPromptOrientation orientation)
	{
		TutorialElement element = GetComponent<TutorialElement>();
		if (element == null)
			element = gameObject.AddComponent<TutorialElement>();
		element.ElementID = elementID;
		element.Orientation = orientation;
	}

	// The thumbnail is lifted while dragged, if dragging is on.
	public void onStartDrag()
	{
		_scale = transform.localScale;
		if (dragEnabled)
			transform.localScale = _scale * DragScale;
	}

	public void onStopDrag()
	{
		transform.localScale = _scale;
	}

	protected void onFingerTap(int fingerIndex, Vector2 fingerPos)
	{
		if (card == null || ScreenUtil.PickComponent<UnitInfoThumbnail>(fingerPos) != this)
			return;
		Messenger<int, int>.Broadcast("UNIT_TAPPED", unitIndex, uid);
	}
}
