using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartReachesReadyOnBaseWithTheServersData()
	{
		Game.Ready();

		Assert.False(string.IsNullOrEmpty(Managers.Player.PlayerName));
		Assert.True(Managers.Player.Gold > 0);
		Assert.NotEmpty(Managers.Deck.getDecks());
		Assert.NotNull(Managers.Card.GetCardByID(Managers.Deck.Inventory[0].CardID));
	}
}
