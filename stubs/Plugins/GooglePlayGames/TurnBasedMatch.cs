// Stand-in for the GooglePlayGames plug-in's TurnBasedMatch: only named by the first
// commit's MatchDelegate; nothing reads it.
namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class TurnBasedMatch
	{
	}
}
