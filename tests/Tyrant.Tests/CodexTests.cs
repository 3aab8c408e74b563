/*
 * Builds codex tabs under a switched-off root, then switches the root on so the tabs fill
 * themselves from the card and player managers. The tests then compare what the grids and labels
 * show with that data. Listed reads back the card IDs of the unit boxes in hierarchy order, so a
 * filter result can be compared with a filtered card list. Each test destroys its root in finally.
 */
using System.Collections.Generic;
using Tyrant.Data;
using UnityEngine;
using Xunit;

public class CodexTests
{
	// A codex tab as the scene holds it: built under an inactive parent, so OnEnable runs on show.
	static T Panel<T>(GameObject root) where T : Component
	{
		return Host.Blank<T>(typeof(T).Name, root);
	}

	static int Children(Transform t)
	{
		int n = 0;
		foreach (Transform c in t) n++;
		return n;
	}

	static List<int> Listed(CodexUnitPopup codex)
	{
		List<int> ids = new List<int>();
		foreach (CodexUnitBox box in codex.units.GetComponentsInChildren<CodexUnitBox>())
			ids.Add(box.thumbnail.card.CardID);
		return ids;
	}

	[Fact]
	public void UnitCatalogueFiltersByRarityAndShowsTheTappedCard()
	{
		Game.Ready();
		GameObject root = Host.Named("Codex", null);
		root.SetActive(false);
		CodexUnitPopup codex = Panel<CodexUnitPopup>(root);
		CodexUnitBox template = Host.Blank<CodexUnitBox>("CodexUnitBox", root);
		template.baseController = codex;
		// The template is wired to the popup and switched off before it is handed to the grid as
		// the box to copy.
		template.gameObject.SetActive(false);
		codex.units.Template = template;
		codex.units.Columns = 20;
		codex.units.SideColumns = 0;
		try
		{
			root.SetActive(true);
			Game.Frames(2);
			List<Card> all = Managers.Card.GetAllCards();
			List<int> inSets = all.FindAll(c => c.CardSet > 0).ConvertAll(c => c.ID);
			// Only cards with a CardSet above 0 are listed, in GetAllCards order, while the name
			// label starts on the first card of the full list.
			Assert.Equal(inSets, Listed(codex));
			Assert.Equal(all[0].Name, codex.nameLabel.text);
			Assert.Equal(1, Children(codex.portraitTransform));

			// SetRarity3 toggles: the first call keeps only rarity 3 cards that are in sets, and
			// the second brings the full list back.
			codex.SetRarity3();
			Game.Frames(2);
			Assert.Equal(all.FindAll(c => c.CardSet > 0 && c.Rarity == 3).ConvertAll(c => c.ID), Listed(codex));
			Assert.NotEmpty(Listed(codex));
			codex.SetRarity3();
			Game.Frames(2);
			Assert.Equal(inSets, Listed(codex));

			CodexUnitBox tapped = codex.units.GetComponentsInChildren<CodexUnitBox>()[2];
			Card card = Managers.Card.GetCardByID(tapped.thumbnail.card.CardID);
			// Tapping shows that card and must replace the portrait rather than add a second.
			tapped.onUnitTapped();
			Game.Frames(1);
			Assert.Equal(card.Name, codex.nameLabel.text);
			Assert.Equal(1, Children(codex.portraitTransform));
		}
		finally
		{
			Object.Destroy(root);
		}
	}

	[Fact]
	public void SkillsListAndProfileShowTheirData()
	{
		Game.Ready();
		GameObject root = Host.Named("Codex", null);
		root.SetActive(false);
		SkillsPanel skills = Panel<SkillsPanel>(root);
		SkillElement template = Host.Blank<SkillElement>("SkillElement", root);
		template.gameObject.SetActive(false);
		skills.skillGrid.Template = template;
		skills.skillGrid.Columns = 10;
		ProfilePanel profile = Panel<ProfilePanel>(root);
		try
		{
			root.SetActive(true);
			Game.Frames(2);
			List<string> names = new List<string>(), icons = new List<string>();
			foreach (SkillElement e in skills.skillGrid.GetComponentsInChildren<SkillElement>())
			{
				names.Add(e.Name.text);
				icons.Add(e.Icon.spriteName);
			}
			// The skill types of cards.xml, in their order.
			Assert.Equal(new[] { "Pierce", "Armor", "Strike" }, names.GetRange(0, 3).ToArray());
			Assert.Equal("icon_pierce 1", icons[0]);
			Assert.Equal(Managers.Card.GetSkillTypeByID("armor").Desc, skills.skillGrid.GetComponentsInChildren<SkillElement>()[1].Description.text);

			PlayerManager p = Managers.Player;
			Assert.Equal(p.PlayerName, profile.nameLabel.text);
			Assert.False(string.IsNullOrEmpty(p.PlayerName));
			Assert.Equal("Level " + p.Level, profile.levelLabel.text);
			// The XP bar counts from the start of the current level. For example, XP 150 with
			// BaseXP 100 and NextXP 300 would read "50 / 200".
			Assert.Equal((p.XP - p.BaseXP) + " / " + (p.NextXP - p.BaseXP), profile.xpBar.Label.text);
			Assert.True(p.NextXP > p.BaseXP);
		}
		finally
		{
			Object.Destroy(root);
		}
	}
}
