using UnityEngine;

/// <summary>
/// Ordered from the lowest layer, Data, up to Presentation.
/// </summary>
public enum TTier
{
	Data, // DataLoaders in Scripts/Data
	API, // Services in Scripts/API
	Manager, // Global MonoBehaviour classes that act as singletons
	Presentation // All other scripts
}
