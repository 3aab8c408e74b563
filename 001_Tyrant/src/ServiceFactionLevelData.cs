/// <summary>
/// A faction rank (faction_levels); the client reads nothing from it.
/// </summary>
public class ServiceFactionLevelData : ServiceData
{
}
