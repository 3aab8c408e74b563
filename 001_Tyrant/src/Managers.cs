/*
 * Finds each manager component on its own object and exposes them as statics. Starting first calls
 * PreInit on every manager, then calls Startup group by group, checking once per frame until the
 * group reports Started. It ends by setting IsReady and broadcasting MANAGERS_BECAME_READY.
 * ForceShutdown stops any start in progress, shuts the managers down in reverse order, and
 * broadcasts MANAGERS_SHUTDOWN once all of them report Shutdown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds every manager. The statics are set in Awake; the managers start only once the sign-in
/// reports a login (OnKongLogged), group by group, each group after the one before reports Started.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Managers")]
public class Managers : MonoBehaviour
{
	public static AppManager App;
	public static AnalyticsManager Analytics;
	public static AchievementManager Achievement;
	public static AssetBundleManager AssetBundles;
	public static AudioManager Audio;
	public static AuthenticationManager Authentication;
	public static CardManager Card;
	public static CombatManager Combat;
	public static DataManager Data;
	public static InitializationManager Initialization;
	public static InventoryManager Inventory;
	public static ScreenManager ScreenMgr;
	public static TutorialManager Tutorial;
	public static UpgradeManager Upgrade;
	/// <summary>
	/// Holds whichever of IAPWebManager or IAPMockManager the build selects in Awake. It is null if
	/// the selected component is not on this object.
	/// </summary>
	public static IPurchaseManager IAP;
	public static PlayerManager Player;
	public static DeckManager Deck;
	public static MissionManager Mission;
	public static FusionManager Fusion;
	public static EquipmentManager Equipment;
	public static FactionManager Faction;
	public static GameTimeManager GameTime;
	public static StoreManager Store;
	public static EventsManager Events;
	public static EffectsManager Effects;
	public static EntityManager Entity;
	public static SpriteManager Sprite;
	public static MeshPool meshPool;

	/// <summary>
	/// True only from the end of StartManagers until the next ForceShutdown or start.
	/// </summary>
	public static bool IsReady { get; private set; }

	/// <summary>
	/// ForceStartup and ForceShutdown go through this, so Awake must have run before either is
	/// called.
	/// </summary>
	private static Managers _instance;

	private List<GameManager[]> _startGroups;
	private List<GameManager> _all;
	/// <summary>
	/// Keeps OnKongLogged from launching a second start coroutine while one is running.
	/// </summary>
	private bool _starting;

	public static class WWW
	{
		public static UnityEngine.WWW Begin(string url)
		{
			return new UnityEngine.WWW(url);
		}
	}

	void Awake()
	{
		_instance = this;
		// Keeps this object, and so every manager the statics point to, alive across scene loads.
		DontDestroyOnLoad(gameObject);

		App = GetComponent<AppManager>();
		Analytics = GetComponent<AnalyticsManager>();
		Achievement = GetComponent<AchievementManager>();
		AssetBundles = GetComponent<AssetBundleManager>();
		Audio = GetComponent<AudioManager>();
		Authentication = GetComponent<AuthenticationManager>();
		Card = GetComponent<CardManager>();
		Combat = GetComponent<CombatManager>();
		Data = GetComponent<DataManager>();
		Initialization = GetComponent<InitializationManager>();
		Inventory = GetComponent<InventoryManager>();
		ScreenMgr = GetComponent<ScreenManager>();
		Tutorial = GetComponent<TutorialManager>();
		Upgrade = GetComponent<UpgradeManager>();
		Player = GetComponent<PlayerManager>();
		Deck = GetComponent<DeckManager>();
		Mission = GetComponent<MissionManager>();
		Fusion = GetComponent<FusionManager>();
		Equipment = GetComponent<EquipmentManager>();
		Faction = GetComponent<FactionManager>();
		GameTime = GetComponent<GameTimeManager>();
		Store = GetComponent<StoreManager>();
		Events = GetComponent<EventsManager>();
		Effects = GetComponent<EffectsManager>();
		Entity = GetComponent<EntityManager>();
		Sprite = GetComponent<SpriteManager>();
		meshPool = new MeshPool();

		GameManager iap;
		if (AppManager.IsKongWebBuild)
			iap = GetComponent<IAPWebManager>();
		else
			iap = GetComponent<IAPMockManager>();
		IAP = (IPurchaseManager)iap;

		// Start order: each group starts once the one before reports Started.
		// Audio reads the Player's settings, Card and Tutorial read the Data manager's XML, and
		// everything after Initialization may read Initialization.LastResponse.
		_startGroups = new List<GameManager[]>();
		_startGroups.Add(Group(App, Analytics));
		// CinematicManager has no static, but it is still started and waited on in this group.
		_startGroups.Add(Group(ScreenMgr, Achievement, Inventory, Combat, GameTime, Effects, Entity, Sprite, GetComponent<CinematicManager>()));
		_startGroups.Add(Group(Authentication));
		_startGroups.Add(Group(Initialization));
		// Both IAP components are listed; Group drops whichever one is absent.
		_startGroups.Add(Group(Player, Deck, Mission, Faction, Fusion, Equipment, Store, Events, Upgrade, AssetBundles, GetComponent<IAPWebManager>(), GetComponent<IAPMockManager>(), Data));
		_startGroups.Add(Group(Audio, Card, Tutorial));

		_all = new List<GameManager>();
		foreach (GameManager[] group in _startGroups)
			_all.AddRange(group);
	}

	/// <summary>
	/// For example, Group(App, null) returns a one-element array holding App.
	/// </summary>
	private static GameManager[] Group(params GameManager[] managers)
	{
		// A manager whose component is not on this object is left out.
		return System.Array.FindAll(managers, m => m != null);
	}

	/// <summary>
	/// Called by KongGameObject when the sign-in is ready; this is what starts the managers.
	/// </summary>
	public void OnKongLogged()
	{
		// Login callbacks that arrive during or after a start are ignored.
		if (_starting || IsReady)
			return;
		_starting = true;
		StartCoroutine(StartManagers());
	}

	public static void ForceStartup()
	{
		// Checks neither _starting nor IsReady before starting.
		_instance._starting = true;
		_instance.StartCoroutine(_instance.StartManagers());
	}

	public static void ForceShutdown()
	{
		IsReady = false;
		_instance._starting = false;
		// Also halts a running StartManagers, so a half-finished start does not go on after the
		// shutdown.
		_instance.StopAllCoroutines();

		// Reverse start order, so later groups shut down before the managers they read from.
		for (int i = _instance._all.Count - 1; i >= 0; i--)
			_instance._all[i].Shutdown();

		_instance.StartCoroutine(_instance.WaitForShutdown());
	}

	private IEnumerator StartManagers()
	{
		_starting = true;
		IsReady = false;

		// Every PreInit runs before any Startup; GameManager.PreInit resends the current
		// credentials to the shared Service.
		foreach (GameManager m in _all)
			m.PreInit();

		foreach (GameManager[] group in _startGroups)
		{
			foreach (GameManager m in group)
			{
				m.Startup();
				// The start asks for the Base screen; the ScreenManager keeps it until it is ready.
				if (m == ScreenMgr)
					ScreenMgr.NavigateTo(TScreen.Base);
			}

			// Checks once per frame. A manager that never reports Started stalls the start here,
			// and IsReady stays false.
			while (!AllAre(group, TManagerStatus.Started))
				yield return 0;
		}

		// A final check over every manager, earlier groups included, before readiness is
		// announced.
		while (!AllAre(_all, TManagerStatus.Started))
			yield return 0;

		_starting = false;
		IsReady = true;
		Debug.Log(EngineEvents.MANAGERS_BECAME_READY);
		Messenger.Broadcast(EngineEvents.MANAGERS_BECAME_READY);
	}

	private IEnumerator WaitForShutdown()
	{
		do
		{
			// The first check waits a frame, so even a shutdown that finishes at once broadcasts
			// on the next frame.
			yield return 0;
		}
		while (!AllAre(_all, TManagerStatus.Shutdown));

		Messenger.Broadcast(EngineEvents.MANAGERS_SHUTDOWN);
	}

	private static bool AllAre(IEnumerable<GameManager> managers, TManagerStatus status)
	{
		foreach (GameManager m in managers)
		{
			if (m.Status != status)
				return false;
		}
		// An empty collection counts as all matching.
		return true;
	}
}
