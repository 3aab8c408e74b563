// The start: what the engine and the boot scene would do, and nothing more. It builds the boot scene's
// objects (the Managers object with every manager and its inspector values, the "Kongregate"
// object, the camera, blank placeholders for the screen overlays and popups), points
// AppManager.DevUrl at the server given by --server, and runs frames until stopped (or --seconds N).
using System;
using System.Globalization;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Host
{
	public static int Main(string[] args)
	{
		string server = "http://127.0.0.1:8080/";
		double seconds = 0;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--server") server = args[i + 1];
			if (args[i] == "--seconds") seconds = double.Parse(args[i + 1], CultureInfo.InvariantCulture);
		}

		Boot(server);
		DateTime start = DateTime.UtcNow;
		while (seconds <= 0 || (DateTime.UtcNow - start).TotalSeconds < seconds)
		{
			EngineHost.Frame(1 / 30f);
			Thread.Sleep(33);
		}
		return 0;
	}

	/// <summary>
	/// Builds the boot scene's objects against the given server and returns the Managers object.
	/// </summary>
	public static GameObject Boot(string server)
	{
		// The managers object is filled while inactive, so every Awake sees its inspector values.
		GameObject boot = Named("Managers", null);
		boot.SetActive(false);
		Named("Camera", boot).AddComponent<tk2dCamera>();
		foreach (string manager in ("AppManager AnalyticsManager AchievementManager AssetBundleManager AudioManager AuthenticationManager " +
			"CardManager CombatManager DataManager InitializationManager InventoryManager ScreenManager TutorialManager UpgradeManager " +
			"PlayerManager DeckManager MissionManager FusionManager EquipmentManager FactionManager GameTimeManager StoreManager " +
			"EventsManager EffectsManager EntityManager SpriteManager IAPWebManager IAPMockManager CinematicManager Managers").Split(' '))
		{
			boot.AddComponent(manager);
		}

		boot.GetComponent<AppManager>().DevUrl = server;
		boot.GetComponent<DataManager>().XmlUrl = new string[] { "assets/tutorial.xml", "assets/cards.xml" };
		// A string field saved in the scene reads as empty, not null.
		boot.GetComponent<CombatManager>().timestamp = string.Empty;

		AudioManager audio = boot.GetComponent<AudioManager>();
		audio.musicSource = boot.AddComponent<AudioSource>();
		audio.musicSource2 = boot.AddComponent<AudioSource>();
		audio.soundfxSource = boot.AddComponent<AudioSource>();
		audio.BGMusic = "base_theme";
		audio.BGCombat = "combat_theme";
		audio.BGBoss = "boss_theme";
		audio.BGVictory = "victory";
		audio.BGDefeat = "defeat";

		AuthenticationManager auth = boot.GetComponent<AuthenticationManager>();
		auth.confPopup = Blank<ConfirmPopup>("LinkProfilePopup", boot);
		auth.nameLabel = Blank<tk2dTextMesh>("NameLabel", auth.confPopup.gameObject);
		auth.trophyLabel = Blank<tk2dTextMesh>("TrophyLabel", auth.confPopup.gameObject);
		auth.starsLabel = Blank<tk2dTextMesh>("StarsLabel", auth.confPopup.gameObject);

		ScreenManager screens = boot.GetComponent<ScreenManager>();
		screens.LoadingBG = Named("LoadingBG", boot).transform;
		screens.ShadowBG = Blank<tk2dSlicedSprite>("ShadowBG", boot);
		screens.FadeToBlackBG = Blank<tk2dSlicedSprite>("FadeToBlackBG", boot);
		screens.DefaultInfoPopup = Blank<ConfirmPopup>("InfoPopup", boot);
		screens.DialogPopup = Blank<DialogPopup>("DialogPopup", boot);
		screens.Tooltip = Blank<TooltipPopup>("Tooltip", boot);
		screens.ConfirmPopup = Blank<ConfirmPopup>("ConfirmPopup", boot);
		screens.SpeedUpPopup = Blank<SpeedUpPopup>("SpeedUpPopup", boot);
		// Switched on in the scene, so that it listens from its Awake; its claim button names its handler.
		AchievementPopup achievements = Blank<AchievementPopup>("AchievementPopup", boot);
		achievements.gameObject.SetActive(true);
		tk2dButton claim = Named("ClaimButton", achievements.gameObject).AddComponent<tk2dButton>();
		claim.targetObject = achievements.gameObject;
		claim.messageName = "onClaimTapped";
		screens.transition = Blank<Animation>("Transition", boot);
		screens.transitionFade = Blank<FadeChildren>("TransitionFade", boot);
		// A prefab, not a scene object: Notify destroys every NotificationDisplay in the scene before cloning it.
		screens.NotifyTemplate = Blank<NotificationDisplay>("Notification", null);
		EngineHost.RegisterResource("Prefabs/Notification", screens.NotifyTemplate);

		TutorialManager tutorial = boot.GetComponent<TutorialManager>();
		tutorial.MessagePopup = Blank<TutorialMessage>("TutorialMessage", boot);
		tutorial.DragPrompt = Blank<TutorialDragPrompt>("DragPrompt", boot);
		tutorial.ArrowPrompt = Blank<TutorialArrowPrompt>("ArrowPrompt", boot);

		boot.SetActive(true);

		GameObject kong = Named("Kongregate", null);
		kong.SetActive(false);
		kong.AddComponent<Immortal>();
		kong.AddComponent<KongGameObject>().managers = boot.GetComponent<Managers>();
		kong.SetActive(true);
		return boot;
	}

	public static GameObject Named(string name, GameObject parent)
	{
		GameObject g = new GameObject();
		g.name = name;
		if (parent != null) g.transform.parent = parent.transform;
		return g;
	}

	// A blank stand-in for an object the boot scene wires in, with blank parts in its own fields
	// (as its prefab would have); popups start hidden.
	public static T Blank<T>(string name, GameObject parent) where T : Component
	{
		return (T)Blank(typeof(T), name, parent, 2);
	}

	static Component Blank(Type type, string name, GameObject parent, int depth)
	{
		GameObject g = Named(name, parent);
		if (type == typeof(Transform)) return g.transform;
		Component c = g.AddComponent(type.Name);
		if (c is Popup) g.SetActive(false);
		foreach (FieldInfo f in depth > 0 ? type.GetFields(BindingFlags.Public | BindingFlags.Instance) : new FieldInfo[0])
		{
			if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && (Component)f.GetValue(c) == null)
				f.SetValue(c, Blank(f.FieldType, f.Name, g, depth - 1));
			else if (f.FieldType == typeof(GameObject) && (GameObject)f.GetValue(c) == null)
				f.SetValue(c, Named(f.Name, g));
		}
		return c;
	}
}
