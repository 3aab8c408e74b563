/*
 * Defines the string keys for game-wide events, grouped by comments into missions, squads and
 * decks, field, upgrades, commander, store and in-app purchases, combat, arena, daily bonus,
 * screens, tutorial and codex. Each value spells out its own constant name. Any lookup keyed on
 * these strings, such as Messenger's string-keyed event table, matches only the exact
 * case-sensitive text. Editing a value therefore splits a sender from its listeners without any
 * compile error.
 */
using UnityEngine;

/// <summary>
/// No two keys here can collide: each value matches its identifier, and the compiler rejects
/// duplicate identifiers within one class. None repeats a key from UIEvent, EngineEvents or
/// AuthenticationEvent either.
/// </summary>
public static class GameEvent
{
	// Mission Events
	public const string MISSION_RESULTS = "MISSION_RESULTS";		 
	/// <summary>
	/// The plural MISSIONS_UPDATED and the singular MISSION_RESULTS and MISSION_COMPLETED are three
	/// separate keys, so a broadcast on one reaches none of the others' listeners.
	/// </summary>
	public const string MISSIONS_UPDATED	= "MISSIONS_UPDATED";
	public const string LOCATION_UPDATED	= "LOCATION_UPDATED";
	public const string LOCATION_UNLOCKED  	= "LOCATION_UNLOCKED";
	
	public const string MISSION_COMPLETED   = "MISSION_COMPLETED";


	// Squad Events
	public const string COMMANDER_UPDATED	= "COMMANDER_UPDATED";
	/// <summary>
	/// Distinct from INVENTORY_UPDATED and ITEM_INVENTORY_UPDATED further down; the three keys
	/// never alias, so a listener must name the exact inventory key it watches.
	/// </summary>
	public const string CARD_INVENTORY_UPDATED	= "CARD_INVENTORY_UPDATED";
	public const string DECK_UPDATED		= "DECK_UPDATED";
	public const string INVENTORY_CARD_SELECTED = "INVENTORY_CARD_SELECTED";
	public const string DECK_SLOT_SELECTED = "DECK_SLOT_SELECTED";
	/// <summary>
	/// DECK_SWAPPED and DECK_UPDATED are separate keys, and listeners of one are not called when
	/// the other is broadcast.
	/// </summary>
	public const string DECK_SWAPPED	 = "DECK_SWAPPED";
	public const string NEW_UNITS_RECEIVED = "NEW_UNITS_RECEIVED";

	// Field Deck Events
	public const string MAP_TARGET_SELECTED = "MAP_TARGET_SELECTED";
	public const string COMBAT_ENTITY_ADDED = "COMBAT_ENTITY_ADDED";
	public const string COMBAT_ENTITY_REMOVED = "COMBAT_ENTITY_REMOVED";
	public const string COMBAT_ENTITY_DESTROYED = "COMBAT_ENTITY_DESTROYED";
	public const string SQUAD_SELECTED = "SQUAD_SELECTED";
	public const string UPGRADES_UPDATED = "UPGRADES_UPDATED";
	public const string UNIT_TAPPED = "UNIT_TAPPED";
	public const string FIELD_SLOT_USED = "FIELD_SLOT_USED";
	public const string UNIT_DRAG_STARTED = "UNIT_DRAG_STARTED";
	/// <summary>
	/// Premium and soft currency requests use separate keys, so each can have its own listeners.
	/// </summary>
	public const string PREMIUM_CURRENCY_REQUESTED = "PREMIUM_CURRENCY_REQUESTED";
	public const string SOFT_CURRENCY_REQUESTED = "SOFT_CURRENCY_REQUESTED";
	public const string OPEN_UPGRADE_POPUP = "OPEN_UPGRADE_POPUP";

	// Upgrade Screen
	public const string FUSIONS_UPDATED = "FUSIONS_UPDATED";
	public const string FUSION_SLOTS_UPDATED = "FUSION_SLOTS_UPDATED";


	// Commander Screen
	public const string EQUIPMENT_UPDATED = "EQUIPMENT_UPDATED";
	public const string INVENTORY_UPDATED = "INVENTORY_UPDATED";
	public const string FACTION_INFO_UPDATED = "FACTION_INFO_UPDATED";

	public const string MOVE_CAMERA = "MOVE_CAMERA";
	public const string PLAY_ANIMATION = "PLAY_ANIMATION";
	public const string PLAY_MUSIC = "PLAY_MUSIC";
	public const string ACHIEVEMENTS_UPDATED = "ACHIEVEMENTS_UPDATED";
	public const string ACHIEVEMENTS_COMPLETED = "ACHIEVEMENTS_COMPLETED";
	public const string NEW_ACHIEVEMENT_RECEIVED = "NEW_ACHIEVEMENT_RECEIVED";
	
	public const string GUILD_LIST_UPDATED = "GUILD_LIST_UPDATED";
	public const string MY_GUILD_UPDATED = "MY_GUILD_UPDATED";
	public const string GUILD_NAME_FAILED = "GUILD_NAME_FAILED";
	public const string RECRUITS_UPDATED = "RECRUITS_UPDATED";
	public const string GUILD_INVITES_UPDATED = "GUILD_INVITES_UPDATED";
	
	/// <summary>
	/// STORE_ITEMS_UPDATED here and STORE_ITEMS_REFRESHED below are different strings, so a
	/// broadcast on one does not reach the other's listeners.
	/// </summary>
	public const string STORE_PURCHASE = "STORE_PURCHASE";
	public const string STORE_ITEMS_UPDATED = "STORE_ITEMS_UPDATED";
	public const string STORE_REFILL_PURCHASE = "STORE_REFILL_PURCHASE";
	public const string STORE_WB_ITEM_SELECTED = "STORE_WB_ITEM_SELECTED";
	
	//NEW Store Events
	public const string STORE_UPGRADE_PURCHASE 		= "STORE_UPGRADE_PURCHASE";
	public const string ITEM_INVENTORY_UPDATED 		= "ITEM_INVENTORY_UPDATED";
	public const string STORE_GRID_READY			= "STORE_GRID_READY";

	public const string COLLECTED_MONEY = "COLLECTED_MONEY";

	public const string STORE_ITEMS_REFRESHED 		= "STORE_ITEMS_REFRESHED";
	
	public const string IAP_IDENTIFIERS_RETRIEVED = "IAP_IDENTIFIERS_RETRIEVED";

	public const string IAP_ITEMS_UPDATED    = "IAP_ITEMS_UPDATED";
	/// <summary>
	/// Success and failure travel on separate keys here and in the upgrade, salvage and player-name
	/// pairs, so code awaiting an outcome must listen on both or it never learns of a failure.
	/// </summary>
	public const string IAP_PURCHASE_SUCCESS = "IAP_PURCHASE_SUCCESS";
	public const string IAP_PURCHASE_FAILED  = "IAP_PURCHASE_FAILED";
	public const string IAP_INITIALIZED      = "IAP_INITIALIZED";

	public const string UPGRADE_CARD_SUCCESS = "UPGRADE_CARD_SUCCESS";
	public const string UPGRADE_CARD_FAILED = "UPGRADE_CARD_FAILED";
	public const string SALVAGE_CARD_SUCCESS = "SALVAGE_CARD_SUCCESS";
	public const string SALVAGE_CARD_FAILED = "SALVAGE_CARD_FAILED";
	public const string PLAYER_CURRENCY_UPDATED = "PLAYER_CURRENCY_UPDATED";

	// Requests that the back button action be handled
	public const string BACK_BUTTON_PRESSED = "BACK_BUTTON_PRESSED";

	// Combat Events
	public const string COMBAT_STARTED = "COMBAT_STARTED";
	public const string COMBAT_UPDATED = "COMBAT_UPDATED";
	public const string COMBAT_BANTER_COMPLETE = "COMBAT_BANTER_COMPLETE";
	public const string COMBAT_CARD_SELECTED = "COMBAT_CARD_SELECTED";
	/// <summary>
	/// The request and its two answers are separate keys, so a listener of the request does not
	/// hear which answer follows.
	/// </summary>
	public const string COMBAT_SURRENDER_REQUESTED = "COMBAT_SURRENDER_REQUESTED";
	public const string COMBAT_SURRENDER_CONFIRMED = "COMBAT_SURRENDER_CONFIRMED";
	public const string COMBAT_SURRENDER_CANCELED = "COMBAT_SURRENDER_CANCELED";
	public const string COMBAT_OUTCOME_CONFIRMED = "COMBAT_OUTCOME_CONFIRMED";
	public const string COMBAT_LEVEL_UP_CONFIRMED = "COMBAT_LEVEL_UP_CONFIRMED";
	public const string COMBAT_SP_GAIN_CONFIRMED = "COMBAT_SP_GAIN_CONFIRMED";
	public const string COMBAT_ERROR = "COMBAT_ERROR";

	public const string COMBAT_ESCALATE_POLLING = "COMBAT_ESCALATE_POLLING";

	public const string PLAYER_SETTING_UPDATED = "PLAYER_SETTING_UPDATED";
	public const string PLAYER_DATA_UPDATED = "PLAYER_DATA_UPDATED";
	public const string PLAYER_BATTLE_INFO_UPDATED = "PLAYER_BATTLE_INFO_UPDATED";
	public const string HUNTING_RIVALS_UPDATED = "HUNTING_RIVALS_UPDATED";
	public const string BATTLE_REPORTS_UPDATED = "BATTLE_REPORTS_UPDATED";

	/// <summary>
	/// ARENA_STARTED, ARENA_UPDATED and ARENA_CANCELED are independent keys, and a cancel is not
	/// delivered to update listeners.
	/// </summary>
	public const string ARENA_STARTED = "ARENA_STARTED";
	public const string ARENA_UPDATED = "ARENA_UPDATED";
	public const string ARENA_CANCELED = "ARENA_CANCELED";
	public const string RANKINGS_RETRIEVED = "RANKINGS_RETRIEVED";
	public const string RANKINGS_SORT_SELECTED = "RANKINGS_SORT_SELECTED";

	//Daily Bonus State Events
	public const string DAILY_BONUS_CHECK = "DAILY_BONUS_CHECK";
	/// <summary>
	/// Availability, use and the selection keys below are all independent. Nothing here orders
	/// them, so listeners must not assume one follows another.
	/// </summary>
	public const string DAILY_BONUS_AVAILABLE = "DAILY_BONUS_AVAILABLE";
	public const string DAILY_BONUS_USED = "DAILY_BONUS_USED";

	// Daily Bonus Player Select Events
	public const string DAILY_BONUS_FAILED = "DAILY_BONUS_FAILED";
	public const string DAILY_BONUS_SELECTED = "DAILY_BONUS_SELECTED";
	public const string DAILY_BONUS_REVEALED_OTHER = "DAILY_BONUS_REVEALED_OTHER";
	public const string DAILY_BONUS_REVEALED_SELECTED = "DAILY_BONUS_REVEALED_SELECTED";
	public const string DAILY_BONUS_ANIM_COMPLETE = "DAILY_BONUS_ANIM_COMPLETE";

	public const string NEW_REPORTS_AVAILABLE = "NEW_REPORTS_AVAILABLE";

	public const string SPECIAL_EVENT_AVAILABLE = "SPECIAL_EVENT_AVAILABLE";


	public const string SCREEN_NAVIGATING_AWAY = "SCREEN_NAVIGATING_AWAY";
	public const string SCREEN_LOADED = "SCREEN_LOADED";
	public const string SCREEN_ANCHORED = "SCREEN_ANCHORED";

	public const string INITIAL_DATA_UPDATED = "INITIAL_DATA_UPDATED";
	/// <summary>
	/// NEW_API_VERSION_DETECTED and VERSION_UPDATED are distinct keys, and one broadcast does not
	/// imply the other.
	/// </summary>
	public const string NEW_API_VERSION_DETECTED = "NEW_API_VERSION_DETECTED";
	public const string VERSION_UPDATED = "VERSION_UPDATED";

	public const string SET_PLAYER_NAME_SUCCESS = "SET_PLAYER_NAME_SUCCESS";
	public const string SET_PLAYER_NAME_FAILED = "SET_PLAYER_NAME_FAILED";
	
	//Tutorial Events
	public const string TUTORIAL_HIGHLIGHT_ELEMENT = "TUTORIAL_HIGHLIGHT_ELEMENT";
	public const string TUTORIAL_DESELECT_ALL = "TUTORIAL_DESELECT_ALL";
	
	
	//Codex Events
	public const string OPEN_BUY_WARBONDS = "OPEN_BUY_WARBONDS";
	
	/// <summary>
	/// Each codex tab has its own open key, so a listener for one tab ignores the others.
	/// </summary>
	public const string OPEN_CODEX_PROFILE = "OPEN_CODEX_PROFILE";
	public const string OPEN_CODEX_UNITS = "OPEN_CODEX_UNITS";
	public const string OPEN_CODEX_SKILLS = "OPEN_CODEX_SKILLS";
	public const string OPEN_CODEX_RANKINGS = "OPEN_CODEX_RANKINGS";
}
