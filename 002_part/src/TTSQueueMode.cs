/// <summary>
/// Two modes; Flush has underlying value 0, so it is the default.
/// </summary>
public enum TTSQueueMode
{
	Flush,
	Add
}
