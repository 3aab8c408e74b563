// Stand-in for the Google Play Games plug-in's TurnBasedMatch: only named by the first
// commit's MatchDelegate; nothing reads it.
namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class TurnBasedMatch
	{
	}
}
