/*
 * Turns each server message into a coroutine. A public method names the message and lists field
 * names with values, Call pairs them into a Hashtable, and Post sends the table through the single
 * ZaldatraServer. Post then waits for the reply, parses the body as JSON and passes the built
 * reply object to the callback. Api is the shortcut for messages answered with a plain
 * APIResponse. Nothing is sent until the returned IEnumerator is run, for example with
 * StartCoroutine.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One coroutine per server message. The message is the method's name with a lower-case first
/// letter; the fields are the snake_case of the parameters. The reply object is built from the
/// JSON reply and handed to the callback.
/// </summary>
public class Service : IGameService
{
	/// <summary>
	/// Built once in the constructor; every message and the credentials set later go through it.
	/// </summary>
	private ZaldatraServer _server;

	public Service(string baseUrl)
	{
		_server = new ZaldatraServer(baseUrl);
	}

	public void SetCredentials(string userID, string password)
	{
		_server.SetCredentials(userID, password);
	}

	#region Account and game data

	public IEnumerator GetUserAccount(CallbackGetUserAccount cb)
	{
		return Call("getUserAccount", j => new GetUserAccountResponse(j), cb.Invoke);
	}

	public IEnumerator InitGame(CallbackInitGame cb)
	{
		return Call("initGame", j => new InitResponse(j), cb.Invoke);
	}

	/// <summary>
	/// Answered with the same InitResponse as InitGame, so one callback type serves both.
	/// </summary>
	public IEnumerator UpdateGame(CallbackInitGame cb)
	{
		return Call("updateGame", j => new InitResponse(j), cb.Invoke);
	}

	public IEnumerator GetVersionNumber(CallbackGetVersionNumber cb)
	{
		return Call("getVersionNumber", j => new GetVersionResponse(j), cb.Invoke);
	}

	public IEnumerator setDeviceToken(string deviceToken)
	{
		// T is written out because two nulls give nothing to infer it from. With no reply builder,
		// Post only sends, and the reply is never parsed.
		return Call<APIResponse>("setDeviceToken", null, null, "device_token", deviceToken);
	}

	public IEnumerator SetUserFlag(string flag, int value, CallbackSetUserFlag cb)
	{
		return Call("setUserFlag", j => new SetUserFlagResponse(j), cb.Invoke, "flag", flag, "value", value);
	}

	public IEnumerator LogEvent(string eventName, string subCategory, string itemId)
	{
		return Call<APIResponse>("logEvent", null, null, "event_name", eventName, "sub_category", subCategory, "item_id", itemId);
	}

	public IEnumerator LogEvent(string eventName, Hashtable args)
	{
		// The caller's table is copied, so adding event_name leaves it unchanged; null args gives
		// a table holding only the event name.
		Hashtable fields = args != null ? new Hashtable(args) : new Hashtable();
		// Set after the copy, so an event_name already in args is replaced.
		fields["event_name"] = eventName;
		return Post<APIResponse>("logEvent", fields, null, null);
	}

	public IEnumerator completeAchievement(int achievementId, APICallback cb)
	{
		return Api("completeAchievement", cb, "achievement_id", achievementId);
	}

	#endregion

	#region Purchases and store

	public IEnumerator GetPurchaseIdentifiers(string platform, CallbackGetPurchaseIdentifiers cb)
	{
		return Call("getPurchaseIdentifiers", j => new GetPurchaseIdentifiersResponse(j), cb.Invoke, "platform", platform);
	}

	public IEnumerator getStoreItems(APICallback cb)
	{
		// The explicit APIResponse type lets a BuyResponse be handed to an APICallback; the
		// callback must cast to reach BuyResponse's own members.
		return Call<APIResponse>("getStoreItems", j => new BuyResponse(j), cb.Invoke);
	}

	public IEnumerator buyStoreItem(int itemId, APICallback cb)
	{
		return Call<APIResponse>("buyStoreItem", j => new BuyResponse(j), cb.Invoke, "item_id", itemId);
	}

	public IEnumerator rushForging(APICallback cb)
	{
		return Api("rushForging", cb);
	}

	public IEnumerator updateForge(APICallback cb)
	{
		return Api("updateForge", cb);
	}

	public IEnumerator rushStamina(APICallback cb)
	{
		return Api("rushStamina", cb);
	}

	#endregion

	#region Base, units and decks

	public IEnumerator startUpgrade(int upgradeId, APICallback cb)
	{
		return Api("startUpgrade", cb, "upgrade_id", upgradeId);
	}

	public IEnumerator rushUpgrade(APICallback cb)
	{
		return Api("rushUpgrade", cb);
	}

	public IEnumerator collectMoney(APICallback cb)
	{
		return Api("collectMoney", cb);
	}

	public IEnumerator rushUpgrading(APICallback cb)
	{
		return Api("rushUpgrading", cb);
	}

	public IEnumerator startFusion(int fusionId, List<int> unitIndices, APICallback cb)
	{
		// The indices go as one comma-separated field: a list of 3, 7 and 12 becomes "3,7,12", and
		// an empty list becomes an empty string.
		return Api("startFusion", cb, "fusion_id", fusionId, "unit_indices", string.Join(",", unitIndices));
	}

	public IEnumerator equipItem(int unitIndex, int equipmentId, APICallback cb)
	{
		return Api("equipItem", cb, "unit_index", unitIndex, "equipment_id", equipmentId);
	}

	public IEnumerator unequipItem(int unitIndex, APICallback cb)
	{
		return Api("unequipItem", cb, "unit_index", unitIndex);
	}

	public IEnumerator addCardToDeck(int deckId, int unitIndex, int slotId, APICallback cb)
	{
		return Api("addCardToDeck", cb, "deck_id", deckId, "unit_index", unitIndex, "slot_id", slotId);
	}

	public IEnumerator removeCardFromDeck(int unitIndex, APICallback cb)
	{
		return Api("removeCardFromDeck", cb, "unit_index", unitIndex);
	}

	public IEnumerator setActiveDeck(int deckId, APICallback cb)
	{
		return Api("setActiveDeck", cb, "deck_id", deckId);
	}

	public IEnumerator rushRepairs(int deckId, APICallback cb)
	{
		return Api("rushRepairs", cb, "deck_id", deckId);
	}

	public IEnumerator joinFaction(int factionId, APICallback cb)
	{
		return Api("joinFaction", cb, "faction_id", factionId);
	}

	public IEnumerator leaveFaction(APICallback cb)
	{
		return Api("leaveFaction", cb);
	}

	#endregion

	#region Battles

	public IEnumerator startCampaign(int campaignId, APICallback cb)
	{
		return Api("startCampaign", cb, "campaign_id", campaignId);
	}

	public IEnumerator StartHunting(string targetId, APICallback cb)
	{
		return Api("startHunting", cb, "target_id", targetId);
	}

	public IEnumerator StartRevenge(string targetId, string timestamp, APICallback cb)
	{
		return Api("startRevenge", cb, "target_id", targetId, "timestamp", timestamp);
	}

	public IEnumerator PlayCard(int hostId, long battleId, int cardUid, bool skipAnimations, int fieldOrder, APICallback cb)
	{
		return Api("playCard", cb, "host_id", hostId, "battle_id", battleId, "card_uid", cardUid, "skip_animations", skipAnimations, "field_order", fieldOrder);
	}

	public IEnumerator GetBattleResults(int hostId, long battleId, APICallback cb)
	{
		return Api("getBattleResults", cb, "host_id", hostId, "battle_id", battleId);
	}

	public IEnumerator ForfeitBattle(int hostId, long battleId, APICallback cb)
	{
		return Api("forfeitBattle", cb, "host_id", hostId, "battle_id", battleId);
	}

	#endregion

	private IEnumerator Api(string message, APICallback cb, params object[] fields)
	{
		// cb must not be null: taking cb.Invoke from a null delegate throws at once, before
		// anything is sent. The same holds for the other methods that pass cb.Invoke.
		return Call(message, j => new APIResponse(j), cb.Invoke, fields);
	}

	/// <summary>
	/// fields alternate name, value.
	/// </summary>
	private IEnumerator Call<T>(string message, Func<JSONObject, T> reply, Action<T> callback, params object[] fields)
	{
		Hashtable args = new Hashtable();
		// Reads the array two at a time. With five items, pairs 0-1 and 2-3 are kept and the
		// unpaired last name is dropped; a repeated name keeps its later value.
		for (int i = 0; i + 1 < fields.Length; i += 2)
			args[fields[i]] = fields[i + 1];
		// Call has no yield, so the table is filled when Call is called, while the request waits
		// until the returned enumerator runs.
		return Post(message, args, reply, callback);
	}

	/// <summary>
	/// Posts, waits for the reply, and builds the reply object; a reply builder of null only sends.
	/// A transport error or an empty body is broadcast and the callback is not called.
	/// </summary>
	private IEnumerator Post<T>(string message, Hashtable args, Func<JSONObject, T> reply, Action<T> callback)
	{
		Debug.Log("Service: " + message);
		WWW www = _server.CallAPI(message, args, true);
		// A Unity coroutine resumes after a yielded WWW only once the request has finished.
		yield return www;

		if (www.error != null)
		{
			// Listeners receive the transport's error text, and no reply object is built.
			Messenger<string>.Broadcast(EngineEvents.CONNECTION_WWW_ERROR, www.error);
			yield break;
		}

		if (string.IsNullOrEmpty(www.text))
		{
			// An empty body is treated as a failed reply, with the empty or null text as its
			// argument.
			Messenger<string>.Broadcast(EngineEvents.CONNECTION_BAD_RESPONSE, www.text);
			yield break;
		}

		if (reply != null)
		{
			// The whole body is parsed as one JSON object and handed to the reply type's
			// constructor to read.
			T response = reply(new JSONObject(www.text));
			if (callback != null)
				callback(response);
		}
	}
}
