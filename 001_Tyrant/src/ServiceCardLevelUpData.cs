/// <summary>
/// Skill points a unit gained in a battle (unit_sp_gained); the client reads nothing from it.
/// </summary>
public class ServiceCardLevelUpData : ServiceData
{
}
