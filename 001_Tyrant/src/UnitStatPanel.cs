using UnityEngine;
using Tyrant.Data;

/// <summary>
/// Stats of a card (attack, health, cost, skills), of a piece of equipment (its bonuses) or of a
/// research level compared with the next one (statsLabel rows).
/// </summary>
public class UnitStatPanel : MonoBehaviour
{
	public tk2dTextMesh attackLabel;
	public tk2dTextMesh healthLabel;
	public tk2dTextMesh costLabel;
	public tk2dTextMesh statsLabel;
	public SkillDisplay[] skills = new SkillDisplay[0];

	public void load(Card card)
	{
		showCard(card.ID, 1, false);
	}

	/// <summary>
	/// With showNext (outside combat) each stat also shows what the next level gives, "12 > 15".
	/// </summary>
	public void load(ServiceCardData card, bool showNext)
	{
		showCard(card.CardID, card.Level > 0 ? card.Level : 1, showNext);
	}

	public void load(ServiceEquipmentData e)
	{
		attackLabel.text = "+" + e.AttackBonus;
		healthLabel.text = "+" + e.DefenseBonus;
		costLabel.text = string.Empty;
		setStats(string.Empty);
		for (int i = 0; i < skills.Length; i++)
		{
			if (i == 0 && e.SkillBonus != null)
			{
				skills[i].SetSkill(Managers.Card.getSkillIcon(e.SkillBonus.SkillID), "+" + e.SkillBonus.X);
				skills[i].Refresh();
			}
			else
			{
				skills[i].Reset();
			}
		}
	}

	/// <summary>
	/// current may be missing (level 0) and next is null at the top level; rows whose values are
	/// both 0 are left out.
	/// </summary>
	public void load(ServiceUpgradeLevelDefinition current, ServiceUpgradeLevelDefinition next)
	{
		attackLabel.text = string.Empty;
		healthLabel.text = string.Empty;
		costLabel.text = string.Empty;
		foreach (SkillDisplay s in skills)
			s.Reset();
		string text = row("Squads", current == null ? 0 : current.NumSquads, next == null ? 0 : next.NumSquads, next != null)
			+ row("Bank Capacity", current == null ? 0 : current.BankCap, next == null ? 0 : next.BankCap, next != null)
			+ row("Credits per Hour", current == null ? 0 : current.MoneyPerHour, next == null ? 0 : next.MoneyPerHour, next != null);
		setStats(text);
	}

	protected void showCard(int cardID, int level, bool showNext)
	{
		CardLevelStats stats = Managers.Card.GetCardStats(cardID, level);
		CardLevelStats next = showNext ? Managers.Card.GetCardStats(cardID, level + 1) : null;
		attackLabel.text = value(stats == null ? 0 : stats.Attack, next == null ? 0 : next.Attack, next != null);
		healthLabel.text = value(stats == null ? 0 : stats.Health, next == null ? 0 : next.Health, next != null);
		costLabel.text = "" + (stats == null ? 0 : stats.Cost);
		setStats(string.Empty);
		for (int i = 0; i < skills.Length; i++)
		{
			if (stats != null && i < stats.Skills.Count)
			{
				string skillID = stats.Skills[i].SkillID;
				skills[i].SetSkill(Managers.Card.getSkillIcon(skillID), Managers.Card.getSkillDisplay(cardID, skillID, level));
				skills[i].Refresh();
			}
			else
			{
				skills[i].Reset();
			}
		}
	}

	protected void setStats(string text)
	{
		if (statsLabel != null)
			statsLabel.text = text;
	}

	protected static string value(int current, int next, bool hasNext)
	{
		return hasNext && next != current ? current + " > " + next : "" + current;
	}

	protected static string row(string name, int current, int next, bool hasNext)
	{
		if (current == 0 && next == 0)
			return string.Empty;
		return name + ": " + value(current, next, hasNext) + "\n";
	}
}
