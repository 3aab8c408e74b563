/*
 * Names seven game channels, from combat and missions through data streaming.
 */
using UnityEngine;

public enum TChannel
{
	Combat, Mission, Arena, Store, Upgrades, DeckEditor, DataStreaming
}
