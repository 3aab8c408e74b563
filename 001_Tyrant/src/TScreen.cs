/*
 * Identifies game screens; an unset value defaults to Start (0), not None, which is 18.
 */
using UnityEngine;

public enum TScreen
{
	Start, Home, Combat, Base, Map, EditDeck, Commander, 
	Mission, Battle, Hunting, Store, Upgrade, Fusion, Guild, Sandbox, 
	DebugScreen, ResetScreen, LostConnection, None
}
