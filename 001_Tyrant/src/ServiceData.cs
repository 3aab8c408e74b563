using Tyrant.Utils;

/// <summary>
/// Base of the data read from server replies. Map fills the members from one JSON object and
/// must accept null, which leaves the defaults.
/// </summary>
public class ServiceData : DataObject
{
	public ServiceData()
	{
	}

	public virtual void Map(JSONObject json)
	{
	}
}
