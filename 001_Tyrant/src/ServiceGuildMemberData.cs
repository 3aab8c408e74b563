/// <summary>
/// One member of a group; the client reads nothing from it.
/// </summary>
public class ServiceGuildMemberData : ServiceData
{
}
