/// <summary>
/// Whether the game runs on a phone; the battle camera picks its size from it.
/// </summary>
public static class PhoneDoubleSize
{
	public static bool isPhone;
}
