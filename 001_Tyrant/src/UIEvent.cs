/*
 * Mission UI event keys; each value equals its name, and none duplicates a GameEvent key.
 */
using UnityEngine;

public static class UIEvent 
{
	public const string MISSION_LOCATION_CHANGED 	= "MISSION_LOCATION_CHANGED";
	public const string MISSION_CURRENT_CHANGED 	= "MISSION_CURRENT_CHANGED";
	
	public const string MISSION_SELECTED 			= "MISSION_SELECTED";
	public const string MISSION_LOCKED_SELECTED 	= "MISSION_LOCKED_SELECTED";
}
