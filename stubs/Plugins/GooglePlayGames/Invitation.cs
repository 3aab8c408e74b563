// Stand-in for the GooglePlayGames plug-in's multiplayer Invitation: only named by the
// first commit's InvitationReceivedDelegate; nothing reads it.
namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation
	{
	}
}
