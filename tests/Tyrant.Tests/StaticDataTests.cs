/*
 * Tests that the XML static data fetched from the server equals the files under data/assets and is
 * mapped into cards, skills, card sets, tutorials and guides. The second test checks how tutorial
 * flag requirements compare, including the "3+" form, and maps a card set from inline XML. Loaded
 * reads TutorialManager's private lists by reflection to see what was parsed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Tyrant.Data;
using UnityEngine;
using Xunit;

public class StaticDataTests
{
	[Fact]
	public void TheXmlIsFetchedFromTheServerAndMapped()
	{
		Game.Ready();
		string dir = Path.Combine(AppContext.BaseDirectory, "data", "assets");
		DataManager data = Managers.Data;
		// Refresh puts the data manager in Shutdown at once, and it returns to Started only after
		// the fetch finishes.
		data.Refresh();
		Assert.Equal(TManagerStatus.Shutdown, data.Status);
		Game.Until(() => data.Status == TManagerStatus.Started);
		Assert.Equal(File.ReadAllText(Path.Combine(dir, "cards.xml")), data.CardsData);
		Assert.Equal(File.ReadAllText(Path.Combine(dir, "tutorial.xml")), data.TutorialData);

		CardManager cards = Managers.Card;
		// The card IDs, in file order, must equal the IDs of GetAllCards in the same order.
		IEnumerable<int> ids = XDocument.Load(Path.Combine(dir, "cards.xml")).Root.Elements("card").Select(c => (int)c.Element("id"));
		Assert.Equal(ids, cards.GetAllCards().Select(c => c.ID));
		Card rocket = cards.GetCardByID(3);
		Assert.Equal(new object[] { "Rocket Trooper", 2, 1, true, 2 }, new object[] { rocket.Name, rocket.Rarity, rocket.CardSet, rocket.IsInfantry, rocket.maxLevel });
		// Attack, health and cost of card 3 at level 2.
		Assert.Equal(new[] { 5, 6, 2 }, new[] { cards.getCardAttack(3, 2), cards.getCardHealth(3, 2), cards.getCardCost(3, 2) });
		Assert.Equal(2, cards.getCardSkillValue(3, 2, "pierce"));
		Assert.Equal("Pierce2", cards.getSkillDisplay(3, "pierce", 2));
		Assert.Equal(1, cards.getCardFusion(4));
		Assert.Equal(new object[] { "Armor", "icon_armor", 2 }, new object[] { cards.getSkillName("armor"), cards.getSkillIcon("armor"), cards.getSkillOrder("armor") });
		Assert.Equal("missile_target", cards.GetSkillTypeByID("strike").TargetAnim);
		Assert.True(cards.IsVisibleSet(2));
		Assert.False(cards.IsVisibleSet(0));
		Assert.Equal("Air", cards.GetUnitTypeByID(3).Name);
		// An unknown card reads as common with the default mesh.
		Assert.Equal(1, cards.getCardRarity(999));
		Assert.Equal("ranger_desert", cards.getCardMesh(999));

		Assert.Equal(new[] { "Welcome", "Squad" }, Loaded<Tutorial>("_tutorials").Select(t => t.Name));
		Tutorial tutorial = Loaded<Tutorial>("_tutorials").First();
		Assert.Equal("Welcome", tutorial.Name);
		Assert.Equal("squad", tutorial.Completion.Single().Key);
		Assert.Equal(2, tutorial.Steps.Count);
		TutorialStep step = tutorial.Steps.First();
		Assert.Equal(1, step.ID);
		Assert.True(step.MessageConfirmRequired);
		Assert.Empty(step.Requirements);
		Assert.Equal(new[] { "Welcome aboard, Commander. This carrier is our base.", "Open the squad bay to ready your units." }, step.Messages.Select(m => m.Speech));
		Guide guide = Loaded<Guide>("_guides").Single();
		Assert.Equal("Fusion", guide.Name);
		Assert.Equal("fusion", guide.Triggers.Single().Key);
		Assert.Equal("elia", guide.Steps.Single().Messages.Single().CommanderID);
	}

	[Fact]
	public void FlagRequirementsMatchAtLeastValuesAndTheirPopup()
	{
		// "3+" means three or more. It matches 5 and 3 whichever side Equals is called on, fails
		// for 2, and fails when the Popup differs even though the value matches.
		TutorialFlaqReq atLeast3 = new TutorialFlaqReq { ID = "screen", Key = "", Value = "3+", Popup = "" };
		Assert.True(atLeast3.Equals(new TutorialFlaqReq { ID = "screen", Key = "", Value = "5", Popup = "" }));
		Assert.True(new TutorialFlaqReq { ID = "screen", Key = "", Value = "3", Popup = "" }.Equals(atLeast3));
		Assert.False(atLeast3.Equals(new TutorialFlaqReq { ID = "screen", Key = "", Value = "2", Popup = "" }));
		Assert.False(atLeast3.Equals(new TutorialFlaqReq { ID = "screen", Key = "", Value = "5", Popup = "squad" }));

		// The provider maps each cardSet element under the root with CardSetMapper; visible 1
		// reads as true.
		CardSet set = new StaticDataProvider<CardSet, CardSetMapper>("<root><cardSet><id>3</id><name>Core</name><picture>p</picture><visible>1</visible></cardSet></root>").SelectAll().Single();
		Assert.Equal(new object[] { 3, "Core", "p", true }, new object[] { set.ID, set.Name, set.Icon, set.Visible });
	}

	static List<T> Loaded<T>(string field)
	{
		// Fails if the field name is wrong (GetField gives null) or if the field is not a List<T>.
		return (List<T>)typeof(TutorialManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Managers.Tutorial);
	}
}
