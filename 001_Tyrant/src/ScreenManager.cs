/*
 * Drives scene navigation, the fade-to-black and loading overlays, a two-stack popup system and a
 * UI lock for the tk2d interface. Startup shows the loading overlay, and WaitForReady hides it
 * once Managers report ready, then replays any screen requested in the meantime. NavigateTo
 * refuses while a load, the loading overlay or pending achievements are in the way; otherwise it
 * fades to black and runs LoadScreen. LoadScreen waits for the fade, loads the level, fades back
 * and calls LoadScreenComplete, which commits _curScreen. Open, Close and DequeuePopup keep modal
 * and non-modal popups on separate stacks, placing each shown popup in front of the active one,
 * with a shadow behind modals. Close also replays a navigation held back by achievements once both
 * stacks are empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Tyrant.Utils;

[AddComponentMenu("Tyrant/Managers/Screen Manager")]
public partial class ScreenManager : GameManager
{
	/// <summary>
	/// Duration in seconds of each FadeToBlackBG tween, both the fade to black and the fade back.
	/// </summary>
	public float LoadingFadeTime = 2f;
	/// <summary>
	/// Extra seconds WaitForReady keeps the loading overlay up after Managers report ready.
	/// </summary>
	public float MinLoadingSeconds = 2f;
	public Transform LoadingBG;	
	public tk2dSlicedSprite ShadowBG;
	public tk2dSlicedSprite FadeToBlackBG;
	public bool AutoSnapToWholePixels = true;
	public float AutoSnapInterval = 3.0f;
	public Popup DefaultInfoPopup;
	public DialogPopup DialogPopup;
	public TooltipPopup	Tooltip;
    public ConfirmPopup ConfirmPopup;
    public SpeedUpPopup SpeedUpPopup;

	public Animation transition;
	public FadeChildren transitionFade;

	/// <summary>
	/// True while a FadeToBlackBG tween runs; LoadScreen polls it both before and after the level
	/// load.
	/// </summary>
	private bool isFading = false;
	public float TutorialLayer = -1200f;
	public float NotificationLayer = -1250;
	public float NotificationDisplayTime = 1f;
	public float NotificationFadeTime = 0.5f;
	public NotificationDisplay NotifyTemplate;

    public float ScreenWidth { get; set; }
    public float ScreenHeight { get; set; }
    public bool IsPopupOpen { get { return _activePopup != null; } }
    public Dictionary<string, string> ScreenParams { get; set; }
    public tk2dCamera ActiveCamera { get { return _cam; } }
    public TScreen CurrentScreen { get { return _curScreen; } }
    public bool IsUILocked { get { return _uiLocked; } }
 

	private TScreen _curScreen;
	/// <summary>
	/// Requested screen not yet committed; NavigateTo sets it even when it then refuses for
	/// loading, so BecameReady can replay it. LoadScreenComplete clears it.
	/// </summary>
	private TScreen _nextScreen;
	/// <summary>
	/// True while the startup loading overlay is shown; NavigateTo refuses while it is set.
	/// </summary>
	private bool _isLoading;	
	/// <summary>
	/// True for the whole of a LoadScreen run; NavigateTo drops requests while it is set.
	/// </summary>
	private bool _isNavigating;
	/// <summary>
	/// Holds screen, force and param in that order, which is the order Close reads them back in.
	/// </summary>
	private ArrayList _queuedNavigate; // when awards should be displayed after recent match end

    // Popup management
    private Stack _popupQueue;
    /// <summary>
    /// Modal popups go here and non-modal ones on _popupQueue; DequeuePopup checks this stack first
    /// when choosing the popup to bring back.
    /// </summary>
    private Stack _popupModalQueue;
    private Popup _activePopup;

	// Screen scaling
	private tk2dCamera _cam;

	private LocalTimer _timerSnapper;
	private bool _uiLocked;
	/// <summary>
	/// Components disabled by LockUI, kept so that UnlockUI re-enables exactly those. Startup
	/// creates the lists, so Shutdown's UnlockUI depends on Startup having run.
	/// </summary>
	private List<tk2dButton> lockedButtons;
	private List<SwipeElement> lockedSwipeButtons;
	private List<UnitInfoThumbnail> lockedThumbnails;

    void Awake()
    {
        // Read once from the first tk2dCamera found; Notify centres notifications on this size.
        _cam = (tk2dCamera)FindObjectOfType(typeof(tk2dCamera));
        ScreenWidth = _cam.ScaledResolution.x;
        ScreenHeight = _cam.ScaledResolution.y;
    }

	public override void Startup()
	{
 
		lockedButtons = new List<tk2dButton>();
		lockedSwipeButtons = new List<SwipeElement>();
		lockedThumbnails = new List<UnitInfoThumbnail>();

        ResetPopups();

        // Shutdown removes the same message names and handlers.
        Messenger<string>.AddListener("SPECIAL_EVENT_AVAILABLE", OnEventAvailable);
        Messenger.AddListener("NEW_REPORTS_AVAILABLE", OnReportsAvailable);

		if (AutoSnapToWholePixels)
		{
			// The timer calls OnSnapToWholePixels by name, and that handler stops the timer, so
			// the snap runs once per timer start.
			_timerSnapper = gameObject.AddComponent<LocalTimer>();
			_timerSnapper.Interval = AutoSnapInterval;
			_timerSnapper.NotifyMethod = "OnSnapToWholePixels";
			_timerSnapper.StartTimer();
		}
		
		HideShadow();
		HideNav();
		// Sets _isLoading, which keeps NavigateTo refusing until BecameReady clears it.
		ShowLoading();
		StartCoroutine(WaitForReady());
		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
        Messenger<string>.RemoveListener("SPECIAL_EVENT_AVAILABLE", OnEventAvailable);
        Messenger.RemoveListener("NEW_REPORTS_AVAILABLE", OnReportsAvailable);

		// Stops WaitForReady and any running LoadScreen, so no coroutine sets the flags below
		// again after they are reset.
		StopAllCoroutines();
		_isLoading = false;
		_isNavigating = false;
		isFading = false;
		_curScreen = TScreen.None;
		_nextScreen = TScreen.None;
		HideShadow();
		HideFadeToBlack();
		HideLoading();
		HideNav();
		UnlockUI();

		_status = TManagerStatus.Shutdown;
	}
	
	void OnEventAvailable(string banner)
	{
	}		
	
	void OnReportsAvailable()
	{
	}
	
	/// <summary>
	/// Polls once per frame until Managers.IsReady and then waits MinLoadingSeconds more. With the
	/// default of 2, the overlay stays at least two seconds after readiness.
	/// </summary>
	private IEnumerator WaitForReady()
	{
		while (!Managers.IsReady)
			yield return 0;		
		
		// make sure loading screen doesn't finish too quickly
		yield return new WaitForSeconds(MinLoadingSeconds);
		
		BecameReady();
	}

    private void BecameReady()
    {
        // _isLoading must be cleared first, otherwise the NavigateTo below would be refused again.
        HideLoading();
        // For example, NavigateTo(Home) during startup returns false but leaves Home in
        // _nextScreen, and this call then loads HomeScreen.
        if (_nextScreen != TScreen.None)
            NavigateTo(_nextScreen);          
    }

	private void OnSnapToWholePixels()
	{
		_timerSnapper.StopTimer();
		SnapToWholePixels();
	}

    public bool NavigateTo(TScreen screen, bool force = false, string param = "")
    {
        Debug.Log("current level: " + Application.loadedLevelName + ", loading level: " + screen.ToString());
        // A screen that is still loading finishes first; a request made meanwhile is dropped.
        if (_isNavigating)
            return false;
        // Set before the refusal checks, so a request refused for loading or readiness is still
        // remembered.
        _nextScreen = screen;
        // Any earlier held-back request is discarded, so only the latest call can be replayed.
        _queuedNavigate = null;


        // Pending achievements are broadcast and this request is stored. Close replays it once
        // both popup stacks are empty.
        if (Managers.Achievement.HasCompleted)
        {
            Managers.Achievement.BroadcastCompleted();
            _queuedNavigate = new ArrayList();
            _queuedNavigate.Add(screen);
            _queuedNavigate.Add(force);
            _queuedNavigate.Add(param);
            return false;
        }

        if (_isLoading || !Managers.IsReady)
        {
            Debug.Log("waiting for screen load...");
            return false;
        }

        // A request for the current screen is ignored unless force is true, in which case the
        // screen is reloaded.
        if (!force && _curScreen == screen)
            return false;

        // Popup stacks are reset before the fade, so no queued popup carries into the new screen.
        Messenger.Broadcast("SCREEN_NAVIGATING_AWAY");
        ResetPopups();
        ShowFadeToBlack();

        // A fresh dictionary is made per navigation, so keys such as edit or fusion never carry
        // over to the next screen.
        ScreenParams = new Dictionary<string, string>();

        // Home and EditDeck both load HomeScreen, and Upgrade and Fusion both load UpgradeScreen;
        // only the ScreenParams entries tell them apart.
        switch (_nextScreen)
        {
            case TScreen.Home:
                ShowNav();
				Managers.Audio.PlayDefaultMusic();
                StartCoroutine(LoadScreen("HomeScreen"));
                break;
			case TScreen.Base:
                ShowNav();
				Managers.Audio.PlayDefaultMusic();
                StartCoroutine(LoadScreen("BaseScreen"));
                break;
            case TScreen.Map:
                ShowNav();
                StartCoroutine(LoadScreen("MapScreen"));
                break;
            case TScreen.Combat:
                ShowNav();
                // A param of boss picks boss music; any other value plays combat music.
                if (param == "boss")
                    Managers.Audio.PlayBossMusic();
                else
                    Managers.Audio.PlayCombatMusic();
                StartCoroutine(LoadScreen("CombatScreen"));
                break;
            case TScreen.EditDeck:
                ShowNav();
                Managers.Audio.PlayDefaultMusic();
                ScreenParams.Add("edit", "1");
                StartCoroutine(LoadScreen("HomeScreen"));
                break;
            case TScreen.Commander:
                ShowNav();
                Managers.Audio.PlayDefaultMusic();
                StartCoroutine(LoadScreen("CommanderScreen"));
                break;
            case TScreen.Mission:
                ShowNav();
                Managers.Audio.PlayDefaultMusic();
                StartCoroutine(LoadScreen("MissionScreen"));
                break;
            case TScreen.Battle:
                HideNav();
                if (param == "boss")
                    Managers.Audio.PlayBossMusic();
                else
                    Managers.Audio.PlayCombatMusic();
                StartCoroutine(LoadScreen("BattleScreen"));
                break;
            case TScreen.Hunting:
                ShowNav();
                Managers.Audio.PlayDefaultMusic();
                StartCoroutine(LoadScreen("HuntingScreen"));
                break;
            case TScreen.Store:
                ShowNav();
                Managers.Audio.PlayDefaultMusic();
                StartCoroutine(LoadScreen("StoreScreen"));
                break;
            case TScreen.Upgrade:
                ShowNav();
                Managers.Audio.PlayDefaultMusic();
                StartCoroutine(LoadScreen("UpgradeScreen"));
                break;
            case TScreen.Fusion:
                ShowNav();
                Managers.Audio.PlayDefaultMusic();
                ScreenParams.Add("fusion", param);
                StartCoroutine(LoadScreen("UpgradeScreen"));
                break;
            case TScreen.Guild:
                ShowNav();
                Managers.Audio.PlayDefaultMusic();
                StartCoroutine(LoadScreen("GuildScreen"));
                break;
            case TScreen.Sandbox:
                StartCoroutine(LoadScreen("SandboxScreen"));
                break;
            case TScreen.DebugScreen:
                StartCoroutine(LoadScreen("DebugScreen"));
                break;
            case TScreen.ResetScreen:
                StartCoroutine(LoadScreen("ResetScreen"));
                break;
            case TScreen.LostConnection:
                HideNav();
                StartCoroutine(LoadScreen("LostConnection"));
                break;
        }
        return true;
    }

    private IEnumerator LoadScreen(string screenName)
    {
        _isNavigating = true;
        // Used only for the timing log at the end.
        float startTime = Time.time;

        // don't load until fade is over
        while (isFading)
            yield return 0;

        // More important than even the fade is ensuring that managers are ready to start loading
        while(!Managers.IsReady)
            yield return 0;

        // Reached only after the fade started by NavigateTo has finished and Managers are ready.
        Application.LoadLevel(screenName);
        // Starts the fade back at once; it sets isFading again, so the loop below runs for at
        // least one frame.
        HideFadeToBlack();

        bool needAnchors = true;

        // maintain black screen while loading and unloading after UNLOAD.
        while (isFading)
        {            
            yield return 0;

            // Anchors are bound after the first yield, once the loaded level's objects exist, and
            // only once per load.
            if (needAnchors)
            {
                BindCameraAnchors();
                needAnchors = false;
            }
        }
 
        LoadScreenComplete();
        Debug.Log("Loading screen " + screenName + " took " + (Time.time - startTime) + " seconds");
    }

    private void LoadScreenComplete()
    {
        SnapToWholePixels();
        Managers.Initialization.Refresh();

		// Only these screens trigger the daily bonus check; Combat, Battle, Map and the others
		// skip it.
		if(_nextScreen == TScreen.Home || _nextScreen == TScreen.EditDeck || _nextScreen == TScreen.Mission ||
           _nextScreen == TScreen.Hunting || _nextScreen == TScreen.Store || _nextScreen == TScreen.Upgrade || 
           _nextScreen == TScreen.Fusion)
		{
		    Messenger.Broadcast("DAILY_BONUS_CHECK");
		}

        // Releases any LockUI held over from the previous screen.
        UnlockUI();
        SwipeGrid.CheckForTop();

        // Unload all temporarily loaded images
        Resources.UnloadUnusedAssets();

        // The screen is committed and _isNavigating cleared before SCREEN_LOADED is broadcast, so
        // listeners see the new CurrentScreen and can navigate again.
        _curScreen = _nextScreen;
        _nextScreen = TScreen.None;
        _isNavigating = false;
        Messenger.Broadcast("SCREEN_LOADED");

        DialogPopup.onScreenLoaded();

        Managers.Tutorial.SendEvent("screen", _curScreen.ToString() );

        // fade transition into the new scene
        if (transitionFade.gameObject.activeSelf)
        {
            // Completes a transition begun by startTransition, fading transitionFade from 1 to 0
            // over 0.25 seconds.
            transitionFade.fade(1.0f, 0.0f, 0.25f, true);
        }
    }

    private void BindCameraAnchors()
    {
        // Every anchor in the loaded scene is pointed at the manager's camera before
        // SCREEN_ANCHORED goes out.
        foreach (tk2dCameraAnchor anchor in FindObjectsOfType(typeof(tk2dCameraAnchor)))
            anchor.AnchorCamera = _cam.camera;

        Messenger.Broadcast("SCREEN_ANCHORED");
    }

    // Show/hide the loading progress bar
    void ShowLoading()
	{
		_isLoading = true;
		LoadingBG.gameObject.SetActive(true);
	}

	void HideLoading()
	{
		_isLoading = false;
		LoadingBG.gameObject.SetActive(false);
	}

	// region transitions:
	public void startTransition()
	{
		ShowFadeToBlack();
		transitionFade.gameObject.SetActive(true);
		transitionFade.fade(0.0f, 1.0f, 0.25f, false);
		transition.Play("in");
	}

	void ShowFadeToBlack()
	{
		// When the overlay is already fully black, the tween is skipped and FadeToBlackComplete
		// clears isFading at once, so LoadScreen does not wait.
		if (FadeToBlackBG.color.a == 1f)
        {
            FadeToBlackComplete();
            return;
        }

		FadeToBlackBG.gameObject.SetActive(true);
		isFading = true;
		// The tween runs from 0 to 1 over LoadingFadeTime and feeds each value to
		// FadeToBlackCallBack.
		Hashtable ht = new Hashtable();
		ht.Add("from", 0);
		ht.Add("to", 1);
		ht.Add("time", LoadingFadeTime);
		ht.Add("onupdate", "FadeToBlackCallBack");
		ht.Add("oncomplete", "FadeToBlackComplete");
		iTween.ValueTo(gameObject, ht);
	}

	void HideFadeToBlack()
	{
		// The overlay is re-activated and faded from 1 to 0; FadeToBlackComplete deactivates it
		// when alpha reaches 0.
		FadeToBlackBG.gameObject.SetActive(true);
		isFading = true;
		Hashtable ht = new Hashtable();
		ht.Add("from", 1);
		ht.Add("to", 0);
		ht.Add("time", LoadingFadeTime);
		ht.Add("onupdate", "FadeToBlackCallBack");
		ht.Add("oncomplete", "FadeToBlackComplete");
		iTween.ValueTo(gameObject, ht);
	}

	void FadeToBlackCallBack(float newValue)
	{
		Color newColor = new Color(0, 0, 0, newValue);
		FadeToBlackBG.color = newColor;
	}

	void FadeToBlackComplete()
	{
		isFading = false;
		// Alpha is exactly 0 only at the end of a fade out, so the overlay stays active after a
		// fade to black.
		if (FadeToBlackBG.color.a == 0)
			FadeToBlackBG.gameObject.SetActive(false);
	}
	
	public void UnlockUI()
	{
		_uiLocked = false;
		// Components destroyed since locking compare equal to null under Unity's equality and are
		// skipped.
		foreach(tk2dButton locked in lockedButtons)
		{
			if(locked != null)
				locked.enabled = true;
		}
		
		foreach(SwipeElement locked in lockedSwipeButtons)
		{
			if(locked != null)
				locked.buttonEnabled = true;
		}
		
		foreach(UnitInfoThumbnail locked in lockedThumbnails)
		{
			if(locked != null)
			{
				locked.enabled = true;
				locked.setDragEnabled(true);
			}
		}
		
		// The lists are emptied, so the next LockUI starts a fresh record.
		lockedButtons.Clear();
		lockedSwipeButtons.Clear();
		lockedThumbnails.Clear();
	}
	
	/// <summary>
	/// Disables every tk2dButton, SwipeElement and UnitInfoThumbnail in the scene and records each
	/// once, even across repeated calls. It then re-enables those under the exception objects,
	/// which stay in the lists; UnlockUI enables them along with the rest.
	/// </summary>
	public void LockUI(List<GameObject> exceptions)
	{
		_uiLocked = true;
		foreach(tk2dButton button in FindObjectsOfType(typeof(tk2dButton)) as tk2dButton[])
		{
			button.enabled = false;
			if(!lockedButtons.Contains(button))
				lockedButtons.Add(button);
		}
		
		foreach(SwipeElement swipe in FindObjectsOfType(typeof(SwipeElement)) as SwipeElement[])
		{
			swipe.buttonEnabled = false;
			if(!lockedSwipeButtons.Contains(swipe))
				lockedSwipeButtons.Add(swipe);
		}
		
		foreach(UnitInfoThumbnail thumb in FindObjectsOfType(typeof(UnitInfoThumbnail)) as UnitInfoThumbnail[])
		{
			thumb.enabled = false;
			thumb.setDragEnabled(false);
			if(!lockedThumbnails.Contains(thumb))
				lockedThumbnails.Add(thumb);
		}
		
		foreach(GameObject exc in exceptions)
		{
			// Null entries in the exception list are skipped.
			if(exc == null) continue;
			foreach(tk2dButton button in exc.GetComponentsInChildren<tk2dButton>())
			{
				button.enabled = true;
			}
			foreach(SwipeElement swipe in exc.GetComponentsInChildren<SwipeElement>())
			{
				swipe.buttonEnabled = true;
			}
			foreach(UnitInfoThumbnail thumb in exc.GetComponentsInChildren<UnitInfoThumbnail>())
			{
				thumb.enabled = true;
				thumb.setDragEnabled(true);
			}
		}
		
	}
	
	public void ShowNav()
	{
	}
	
	public void HideNav()
	{
	}

    private void ResetPopups()
    {
        // New stacks drop every queued popup without hiding it; only the active reference and the
        // shadow are reset.
        _popupQueue = new Stack();
        _popupModalQueue = new Stack();
        _activePopup = null;
        HideShadow();
    }

    /// <summary>
    /// Example: an active popup at z -1000.3 gives -1500.3, which Convert.ToInt32 rounds to -1500.
    /// With no active popup the result is -1000.
    /// </summary>
    public int GetTopmostLayer()
    {
        return _activePopup != null ? Convert.ToInt32(_activePopup.transform.position.z - 500f)
            : Convert.ToInt32(-1000);
    }

    // Enable and fade in the shadow so it shows up behind popups
    public void ShowShadow()
    {
        ShadowBG.gameObject.SetActive(true);

        // At alpha 0.75 or below the fade runs on from the current alpha, so a shadow that is
        // already showing stays as it is.
        if(ShadowBG.color.a <= 0.75f)
        {
            // Cancels any running shadow tween, including a HideShadow fade whose completion would
            // deactivate the shadow.
            iTween.Stop(ShadowBG.gameObject);
            Hashtable ht = new Hashtable();
            ht.Add("from", ShadowBG.color.a);
            ht.Add("to", 0.75f);
            ht.Add("time", 0.2f);
            ht.Add("onupdate", "setShadowAlpha");
            // The tween lives on ShadowBG, so iTween.Stop can cancel it, but its callbacks go to
            // this manager, which owns setShadowAlpha.
            ht.Add("onupdatetarget", this.gameObject);
            iTween.ValueTo(ShadowBG.gameObject, ht);
        }
    }

    // Fade and then disable the shadow
    public void HideShadow()
    {
        // Skipped when the shadow is already invisible. Otherwise it fades from 0.75 whatever the
        // current alpha and deactivates at the end.
        if (ShadowBG.color.a > 0.0f)
        {
            Hashtable ht = new Hashtable();
            ht.Add("from", 0.75f);
            ht.Add("to", 0f);
            ht.Add("time", 0.2f);
            ht.Add("onupdate", "setShadowAlpha");
            ht.Add("onupdatetarget", this.gameObject);
            ht.Add("oncomplete", "hideShadowObject");
            ht.Add("oncompletetarget", this.gameObject);
            iTween.ValueTo(ShadowBG.gameObject, ht);
        }
    }
	
	protected void hideShadowObject()
	{
        ShadowBG.gameObject.SetActive(false);
	}

    protected void setShadowAlpha(float alpha)
    {
        // A white tint, so only alpha changes the shadow's look.
        ShadowBG.color = new Color(1.0f, 1, 1, alpha);
    }

    // Bring a popup onscreen and make it the active popup, adding the others to the queue
    public void Open(Popup popup)
    {
        // Reopening the active popup only reruns its onShow; nothing is pushed.
        if(_activePopup == popup)
        {
            _activePopup.onShow();
            return;
        }

        // Equal priority counts as high enough: the newcomer is pushed and shown, and the current
        // popup is stacked rather than closed.
        if (_activePopup == null || _activePopup.priority <= popup.priority)
        {
            if (popup.IsModal)
                _popupModalQueue.Push(popup);
            else
                _popupQueue.Push(popup);
            ReplacePopup(popup);
        }
        else
        {
            // Here the active popup has the higher priority. It is hidden and dequeued, then Open
            // runs again against whatever popup DequeuePopup restored, or none.
            Popup temp = _activePopup;
            HidePopup(temp);
            DequeuePopup(temp);
            Open(popup);
        }
        
        PagedGrid.CheckForTop();
    }

    // Bring the popup onscreen and hide the currently visible popup, if any
    private void ReplacePopup(Popup popup)
    {
        if (_activePopup != null)
            HidePopup(_activePopup, true);
        // _activePopup still holds the old popup here, so BringToFront places the new one 500 in
        // front of it.
        DisplayPopup(popup);
    }

    // Bring the popup queued in the provided popup onscreen.
    // If we are stacking, pass in true so animations will not be lost
    private void DisplayPopup(Popup popup, bool stacking = false)
    {
        // Only modal popups raise the shadow.
        if (popup.IsModal)
            ShowShadow();

        // Center runs before BringToFront, so the anchor has set x and y before z is replaced.
        Center(popup);
        BringToFront(popup);

        if (stacking)
            popup.unstack();
        else
            popup.show();

        // Recorded after BringToFront, which measured depth from the previously active popup.
        _activePopup = popup;
        updateShadowPosition();
		Managers.Audio.PlaySound("ui_general");
    }

    public void Close(Popup popup)
    {
        // Shouldn't try to close a NULL popup
        if (popup == null)
            return;

        // Shouldn't close a popup being replaced or that isn't currently active
        if (_activePopup != popup)
            return;

        // HidePopup runs before DequeuePopup, which may then display the popup beneath.
        HidePopup(popup);
        DequeuePopup(popup);

        // If there are more popups, we don't want to hide the shadow
        if (_popupModalQueue.Count <= 0)
            HideShadow();
        
        PagedGrid.CheckForTop();

        // if the client was asked to navigate via a popup queue, wait until the queue is empty then naivgate
        if (_queuedNavigate != null && _popupQueue.Count == 0 && _popupModalQueue.Count == 0)
        {
            // Replays the stored screen, force and param. NavigateTo checks achievements again and
            // may hold the request once more.
            NavigateTo((TScreen)(int)_queuedNavigate[0], (bool)_queuedNavigate[1], (string)_queuedNavigate[2]);
        }
    }

    public void CloseActivePopup()
    {
        Close(_activePopup);
    }

    // Hide the selected popup
    private void HidePopup(Popup popup, bool stacking = false)
    {
		// Disabling the anchor stops it repositioning the hidden popup; Center enables it again on
		// the next show.
		tk2dCameraAnchor anchor = popup.gameObject.GetComponent<tk2dCameraAnchor>();
		
		if (anchor != null)
			anchor.enabled = false;

        if (stacking)
            popup.stack();
        else
            popup.hide();

        Managers.Audio.PlaySound("ui_close");
    }
    
    // General checks done whenever a popup is closed or destroyed
    private void DequeuePopup(Popup popup)
    {
        // If we're closing the active popup, it should be the top of the stack
        if (_activePopup == popup)
            _activePopup = null;
        
        // Pop the modal/non-modal stack
        if (popup.IsModal && _popupModalQueue.Count > 0)
            _popupModalQueue.Pop();
        else if (_popupQueue.Count > 0)
            _popupQueue.Pop();

        // If we have a modal popup, bring it back
        if (_popupModalQueue.Count > 0)
        {
            // When the top entry is the same popup just popped, because it was pushed twice, it is
            // popped again instead of being shown.
            Popup stackPopup = _popupModalQueue.Peek() as Popup;

            // close the state where you can stack back on that popup
            if (popup == stackPopup)
                DequeuePopup(stackPopup);
            else
                DisplayPopup(stackPopup, true);

            // When the closed popup was active, _activePopup is null during DisplayPopup, so the
            // restored popup is placed at z -1000.
            _activePopup = stackPopup;
        }
        // If we have a non-modal popup, bring it back
        else if (_popupQueue.Count > 0)
        {
            Popup stackPopup = _popupQueue.Peek() as Popup;

            // close the state where you can stack back on that popup
            if (popup == stackPopup)
                DequeuePopup(stackPopup);
            else
                DisplayPopup(stackPopup, true);
            _activePopup = stackPopup;
        }

        updateShadowPosition();
    }

    public void NavigateBack()
    {
        // Combat handles back itself through the broadcast, and Map returns to Base outside
        // tutorials. Every other case, including Map during a tutorial, quits the application.
        if(_curScreen == TScreen.Combat)
            Messenger.Broadcast("BACK_BUTTON_PRESSED");
        else if(!Managers.Tutorial.InTutorial && _curScreen == TScreen.Map)
            NavigateTo(TScreen.Base);
        else
            Application.Quit();
    }

    public void ClearPopupQueue()
    {
        // Only the stacks are cleared; the active popup stays shown and referenced.
        _popupModalQueue.Clear();
        _popupQueue.Clear();
    }

	// Simple tutorial exclamations
	public void Say(string message)
	{
		Say("", message);
	}

	public void Say(string title, string message)
	{
		Say (title, message, null);
	}

	/// <summary>
	/// Returns without showing anything when DefaultInfoPopup is unset; otherwise one speech line
	/// is handed to DialogPopup.
	/// </summary>
	public void Say(string title, string message, Action closeCallback)
	{
		if (DefaultInfoPopup == null) 
			return;

		List<MissionSpeechLine> lines = new List<MissionSpeechLine>();
		MissionSpeechLine line = new MissionSpeechLine();
		line.Speech = message;
		line.CommanderID = "elia";
		lines.Add(line);
		DialogPopup.loadLines(lines, true);
	}

    private void Center(Popup popup)
    {
        // An anchor is added on first show, centred on the camera; later shows reuse it.
        tk2dCameraAnchor anchor = popup.gameObject.GetComponent<tk2dCameraAnchor>();
        if (anchor == null)
        {
            anchor = popup.gameObject.AddComponent<tk2dCameraAnchor>();
            anchor.AnchorPoint = tk2dBaseSprite.Anchor.MiddleCenter;
            anchor.AnchorCamera = ActiveCamera.camera;
        }

        // The camera is looked up again on every call, replacing the one set when the anchor was
        // added.
        anchor.AnchorCamera = (FindObjectOfType(typeof(tk2dCamera)) as tk2dCamera).camera;
        anchor.enabled = true;
        // Applies the anchor position now, so BringToFront reads the centred x and y.
        anchor.ForceUpdateTransform();
    }

    private void updateShadowPosition()
    {
    }

    private void BringToFront(Popup popup)
    {
        int depth = GetTopmostLayer();
        // Keeps x and y, sets z to the topmost layer and passes the vector through
        // ScreenUtil.ToWholeVector before activating the popup.
        popup.transform.position = ScreenUtil.ToWholeVector(new Vector3(popup.transform.position.x, popup.transform.position.y, depth));
        popup.gameObject.SetActive(true);
    }

    public void Notify(string message)
    {
		// If we want to display new messages, remove this line and get a new id for every notification
		foreach(NotificationDisplay display in FindObjectsOfType(typeof(NotificationDisplay)))
		{
			// Existing notifications are destroyed, so only one is shown at a time.
			Destroy(display.gameObject);
		}
		
		// Example: a 960 by 640 scaled resolution with the default NotificationLayer places it at
		// (480, 320, -1250).
		NotificationDisplay newNotify = (NotificationDisplay)Instantiate(NotifyTemplate);
		// X and Y come from the scaled width and height taken in Awake.
		newNotify.transform.position = new Vector3(ScreenWidth/2, ScreenHeight/2, NotificationLayer);
		newNotify.Notify(message, NotificationDisplayTime, NotificationFadeTime);
	}
}
