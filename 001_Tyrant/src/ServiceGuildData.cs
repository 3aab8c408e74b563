/// <summary>
/// The group the player belongs to (faction); the client reads nothing from it.
/// </summary>
public class ServiceGuildData : ServiceData
{
}
