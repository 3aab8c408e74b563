using UnityEngine;

/*
 * This enum contains all the optional values for a Manager state.
 * All managers built need to implement a "Status" property.
 */
public enum TManagerStatus
{
	Uninitialized, 
	/// <summary>
	/// Started is declared before Initializing, so numeric comparison does not follow lifecycle
	/// order.
	/// </summary>
	Started,
	Initializing, 
	Shutdown
}
