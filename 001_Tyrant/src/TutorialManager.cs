/*
 * Runs a scripted tutorial sequence, and separate guides, from static data, moving forward as
 * named events arrive. A coroutine loads the data. Once it is loaded, the tutorial index is
 * restored from the player's tutorial setting, screen and setting listeners are registered, and
 * the status becomes Started; SendEvent ignores events before then. SendEvent marks matching flag
 * requirements as satisfied, then UpdateTutorial moves to the next tutorial or step.
 * RefreshElements then redraws the message popup, arrow, drag prompt and highlights, collecting
 * the objects that must stay usable before it locks the rest of the UI. Guides share the step
 * index and only advance while tutorials are disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Tyrant.Data;
using Tyrant.Utils;

public class TutorialManager : GameManager
{
	public TutorialMessage MessagePopup;
	public TutorialDragPrompt DragPrompt;
	public TutorialArrowPrompt ArrowPrompt;
	
	public bool Disabled = false;
	public bool ForceDisabled = false;
	
	List<Guide> _guides;
	StaticDataProvider<Guide, GuideMapper> _guideDS;
	/// <summary>
	/// While set, getStep and so CurrentStep and NextStep read this guide's steps instead of the
	/// tutorial's; it is cleared after the guide's last step.
	/// </summary>
	Guide _currentGuide;
	
	/// <summary>
	/// Set whenever the step changes; RefreshElements redraws only while it is set, and clears it
	/// once a current step exists.
	/// </summary>
	bool dirty = false;
	
	List<Tutorial> _tutorials;
	StaticDataProvider<Tutorial, TutorialMapper> _tutorialDS;
	
	/// <summary>
	/// Index into _tutorials, also written to Managers.Player.TutorialSetting. It becomes -1 once
	/// it is already past the end; CurrentTutorial returns null for -1 and for Count.
	/// </summary>
	int _tutorialIndex = 0;
	
	public Tutorial CurrentTutorial {  get { return (_tutorialIndex >= _tutorials.Count || _tutorialIndex < 0) ? null : _tutorials[_tutorialIndex]; } }
	
	DialogPopup _messagePopup;
	TutorialDragPrompt _dragPrompt;
	TutorialArrowPrompt _arrowPrompt;
	
	bool _elementsNotFound;
	
	/// <summary>
	/// Rebuilt on each redraw; LockUI leaves these objects active and passes them to the screen
	/// manager.
	/// </summary>
	List<GameObject> _exceptions;
	/// <summary>
	/// Elements that LockUI deactivated, so that UnlockUI reactivates exactly those.
	/// </summary>
	List<TutorialElement> hiddenElements;

	public bool InTutorial
	{
		get
		{
			// True only when tutorials are enabled and no guide is running; RefreshElements locks
			// the UI only in that case.
			return !Disabled && _currentGuide == null;
		}
	}

	/// <summary>
	/// A running guide's steps take precedence over the tutorial's. An index past the end returns
	/// null, which is how NextStep signals the last step.
	/// </summary>
	public TutorialStep getStep(int index)
	{
		if (_currentGuide)	//check if we are running a guide
		{
			if (index < _currentGuide.Steps.Count)
				return _currentGuide.Steps[index];
			else
				return null;
		}

		if (CurrentTutorial == null)
			return null;
		
		if (index < CurrentTutorial.Steps.Count)
			return CurrentTutorial.Steps[index];
		
		return null;
	}


	/// <summary>
	/// Shared by tutorials and guides; reset to 0 when a tutorial is restored from the player
	/// setting and when a guide starts.
	/// </summary>
	int _stepIndex = 0;
	TutorialStep LastStep;
	
	public TutorialStep CurrentStep{ get { return getStep(_stepIndex); } }
	public TutorialStep NextStep{ get { return getStep(_stepIndex + 1); } }
	public Tutorial NextTutorial{  get { return (_tutorialIndex + 1 < _tutorials.Count) ? _tutorials[_tutorialIndex + 1] : null; } }

	/// <summary>
	/// Pending only once the step's prerequisites are met and its message still needs an
	/// unconfirmed confirmation.
	/// </summary>
	public bool HasMessagePending
	{
		get
		{
			if (CurrentStep == null || !CurrentStep.PreReqSatisfied)
				return false;
			
			return CurrentStep.MessageConfirmRequired && !CurrentStep.MessageConfirmed;
		}
	}
	
	public bool AllTutorialsComplete
	{
		get
		{
			// Also true with no current tutorial, for example after the index has moved past the
			// last tutorial.
			return CurrentTutorial == null || (IsTutorialSatisfied(CurrentTutorial) && NextStep == null && NextTutorial == null && !HasMessagePending);
		}
	}

	public override void Startup()
	{
		// ClearElements below calls isOpen on the popup, so the popup must be assigned first.
		if (_messagePopup == null)
		{
			_messagePopup = Managers.ScreenMgr.DialogPopup;
		}
		
		if (_arrowPrompt == null)
		{
			// Prompt copies are made once and survive scene loads; ClearElements only hides them.
			_arrowPrompt = (TutorialArrowPrompt)Object.Instantiate(ArrowPrompt);
			DontDestroyOnLoad(_arrowPrompt.gameObject);
		}
		
		if (_dragPrompt == null)
		{
			_dragPrompt = (TutorialDragPrompt)Object.Instantiate(DragPrompt);
			DontDestroyOnLoad(_dragPrompt.gameObject);
		}

		hiddenElements = new List<TutorialElement>();
		
		ClearElements();
		
		// Listeners are registered only in OnDataLoaded, so screen events before loading finishes
		// do nothing here.
		StartCoroutine(LoadData(Managers.Data.TutorialData, OnDataLoaded));
	}
	
	public override void Shutdown()
	{
		Messenger.RemoveListener("SCREEN_LOADED", OnScreenLoaded);
		Messenger.RemoveListener("SCREEN_NAVIGATING_AWAY", OnScreenNavigatingAway);
		Messenger.RemoveListener("PLAYER_SETTING_UPDATED", OnPlayerSettingUpdated);
		ClearElements();
		
		_status = TManagerStatus.Shutdown;
	}
	
	IEnumerator LoadData(string tutorialData, System.Action callback)
	{
		Debug.Log("tutorial data starting to load...");
		
		// Yields a frame before parsing and another before the callback, so the load spreads over
		// frames.
		yield return 0;
		
		_tutorialDS = new StaticDataProvider<Tutorial, TutorialMapper>(tutorialData);
		// A null result becomes an empty list, so Count and foreach on the list stay valid.
		_tutorials =  _tutorialDS.SelectAll() ?? new List<Tutorial>();
		
		_guideDS = new StaticDataProvider<Guide, GuideMapper>(tutorialData);
		_guides = _guideDS.SelectAll() ?? new List<Guide>();
		
		yield return 0;
		
		callback();
	}
	
	void OnDataLoaded()
	{
		Debug.Log("tutorials loaded");
		
		_tutorialIndex = Managers.Player.TutorialSetting;
		_stepIndex = 0;
		
		setDirty();
		
		Messenger.AddListener("SCREEN_LOADED", OnScreenLoaded);
		Messenger.AddListener("SCREEN_NAVIGATING_AWAY", OnScreenNavigatingAway);
		Messenger.AddListener("PLAYER_SETTING_UPDATED", OnPlayerSettingUpdated);
		
		// Sets Disabled from the stored setting before the campaign check below reads it. For
		// example, setting 3 with campaign progress 1 stores -2 and disables tutorials.
		OnPlayerSettingUpdated();
		
		//check if the player has already progressed pass the tutorial
		if (!Disabled && Managers.Mission.getCampaignProgress(1) >= 1 && Managers.Player.TutorialSetting >= 0)
		{
			Debug.Log("disabling tutorials. past first mission");
			Managers.Player.TutorialSetting = -2;
			Disabled = true;
		}
		
		_status = TManagerStatus.Started;
	}

	void OnScreenNavigatingAway()
	{
		ClearElements();
	}
	
	void OnScreenLoaded()
	{
		if (CurrentTutorial != null && CurrentStep != null)
			Debug.Log("tutorial screen loaded. refreshing UI for tutorial " + CurrentTutorial.ID + ", step " + CurrentStep.ID);
		
		UpdateTutorial();
	}

	void UnlockUI()
	{
		foreach (TutorialElement e in hiddenElements)
			e.gameObject.SetActive(true);

		hiddenElements.Clear ();

		Managers.ScreenMgr.UnlockUI();
	}
	
	void LockUI()
	{
		// Hides every element flagged hiddenElement unless _exceptions holds it; _exceptions must
		// already be built by RefreshElements.
		TutorialElement [] tutorialElements = (FindObjectsOfType(typeof(TutorialElement)) as TutorialElement[]);
		
		foreach (TutorialElement e in tutorialElements)
		{
			if (e.hiddenElement && !_exceptions.Contains(e.gameObject))
			{
				e.gameObject.SetActive(false);
				hiddenElements.Add(e);
			}
		}
		
		Managers.ScreenMgr.LockUI(_exceptions);
	}

	void OnPlayerSettingUpdated()
	{
		// Setting values -1 and -2 disable tutorials, as does ForceDisabled. Elements are kept
		// while a guide runs.
		Disabled = ForceDisabled || (Managers.Player.TutorialSetting < 0);

		if (Disabled && !_currentGuide)
			ClearElements();
	}
	
	/// <summary>
	/// A null tutorial, or one with no completion flags, counts as satisfied.
	/// </summary>
	protected bool IsTutorialSatisfied(Tutorial tutorial)
	{
		if (tutorial == null)
			return true;
		
		foreach (TutorialFlaqReq flaq in tutorial.Completion)
		{
			if (!flaq.Satisfied) 
				return false;
		}
		return true;
	}
	
	protected bool IsNextStepSatisfied(TutorialStep step)
	{
		// Null means there is no next step, so the step never advances past the last one.
		if (step == null) 
			return false;
		
		foreach (TutorialFlaqReq flaq in step.Requirements)
		{
			if (!flaq.Satisfied) 
				return false;
		}
		return true;
	}
	
	protected bool IsCurrentStepSatisfied(TutorialStep step)
	{
		// No step, or a step without a confirmation requirement, counts as satisfied.
		if (step == null)
			return true;
		return step.MessageConfirmRequired ? step.MessageConfirmed : true;
	}
	
	protected void GotoNextTutorial()
	{
		ClearElements();
		// From the last index (Count-1) this moves to Count, so CurrentTutorial becomes null. -1
		// is reached only when the index is already at Count or beyond.
		if (_tutorialIndex < _tutorials.Count)
		{
			++_tutorialIndex;
			_stepIndex = 0;

			setDirty();
			
			Managers.Player.TutorialSetting = _tutorialIndex;
			
			Debug.Log("New tutorial " + CurrentStep);
			LogAnalytics();
		}
		else
		{
			_tutorialIndex = -1;
			//all tutorials complete
		}
	}
	
	protected void GotoNextStep()
	{
		ClearElements();
		
		// At the last step nothing changes; UpdateTutorial then decides whether the tutorial ends.
		if (NextStep != null)
		{
			++_stepIndex;
			
			Debug.Log("New tutorial step" + CurrentStep);
			
			setDirty();
			
			LogAnalytics();
		}
	}

	protected void GotoNextGuideStep()
	{
		ClearElements();
		
		if (NextStep != null)
		{
			++_stepIndex;
			
			setDirty();

			LogGuideAnalytics();
		}
		else
		{
			//guide complete, cleanup!
			_currentGuide = null;
			UnlockUI();
		}
	}
	
	protected void LogAnalytics()
	{
		if (CurrentTutorial != null && CurrentStep != null)
			Managers.Analytics.logCortexEvent("tutorial", CurrentTutorial.ID.ToString(), CurrentStep.ID.ToString());
	}
	
	protected void LogGuideAnalytics()
	{
		if (_currentGuide)
			Managers.Analytics.logCortexEvent("guide", _currentGuide.ID.ToString(), CurrentStep.ID.ToString());
	}
	
	private void setDirty()
	{
		dirty = true;
	}
	
	/// <summary>
	/// When disabled, only a running guide is redrawn. Otherwise at most one move happens per call,
	/// and tutorial completion beats a step move. Example: the current step is confirmed and the
	/// next step's requirements are all met, so GotoNextStep runs. At a confirm-gated last step,
	/// confirming ends the tutorial. Afterwards, completing all tutorials stores -1, hides and
	/// unlocks everything and sends an analytics event; otherwise the elements are redrawn.
	/// </summary>
	public void UpdateTutorial()
	{
		if (Disabled)
		{
			if (_currentGuide)
				RefreshElements();
			
			return;
		}
	
		if (IsTutorialSatisfied(CurrentTutorial))
		{
			GotoNextTutorial();
		}
		else
		if (IsCurrentStepSatisfied(CurrentStep))
		{
			if (IsNextStepSatisfied(NextStep))
			{
				GotoNextStep();
			}
			else if (CurrentStep.MessageConfirmRequired && NextStep == null)
			{
				GotoNextTutorial();	//we're done the tutorial, go to the next one!
			}
		}
		
		if (AllTutorialsComplete)
		{
			Disabled = true;
			Managers.Player.TutorialSetting = -1;
			ClearElements();
			UnlockUI();
			Managers.Analytics.SendSimpleAdXEvent("first_tutorial_end", string.Empty, string.Empty);
			return;
		}
		else
		{
			RefreshElements();
		}
	}
	
	public void RepositionMessage(tk2dBaseSprite.Anchor anchorPos, Vector2 offset)
	{
	}
	
	protected bool StepHasActiveMessage(TutorialStep step)
	{
		if (step == null) 
			return false;
		
		// The argument is only null-checked; the message test reads CurrentStep.
		return CurrentStep.Messages.Count > 0 && (!CurrentStep.MessageConfirmRequired || !CurrentStep.MessageConfirmed);
	}
	
	protected void RefreshMessage(TutorialStep step)
	{
		if (StepHasActiveMessage(step))
		{
			_messagePopup.loadTutorial(step.Messages, step.MessageConfirmRequired);
			// Keeps the popup usable after LockUI.
			_exceptions.Add(_messagePopup.gameObject);
		}
		else
		{
			_messagePopup.ClosePopup();
		}
	}
	
	public TutorialElement getArrowTarget()
	{
		return _arrowPrompt.Origin;
	}
	
	protected void RefreshArrow(TutorialStep step)
	{
		// Only the first arrow is used. An arrow with a target is drawn by RefreshDrag, so here it
		// hides the pointer.
		if (step.Arrows.Count == 0)
		{
			_arrowPrompt.Origin = null; 
			_arrowPrompt.gameObject.SetActive(false);
			return;
		}
		
		TutorialArrow arrow = CurrentStep.Arrows[0];
		
		if (arrow.HasTarget)
		{
			_arrowPrompt.gameObject.SetActive(false);
			return;
		}
		
		bool success = _arrowPrompt.Prompt(arrow.ID);
		_arrowPrompt.gameObject.SetActive(success);
		
		if (!success)
		{
			Debug.LogWarning("arrow not found: " + arrow.ID);
			// Missing elements make RefreshElements skip locking the UI.
			_elementsNotFound = true;
		}
		else
		{
			_exceptions.Add(_arrowPrompt.Origin.gameObject);
		}
	}
	
	protected void RefreshDrag(TutorialStep step)
	{
		if (step.Arrows.Count == 0)
		{
			_dragPrompt.gameObject.SetActive(false);
			return;
		}
		
		TutorialArrow arrow = step.Arrows[0];
		
		if (!arrow.HasTarget)
		{
			_dragPrompt.gameObject.SetActive(false);
			return;
		}
		
		bool success = _dragPrompt.Prompt(arrow.ID, arrow.TargetID);
		_dragPrompt.gameObject.SetActive(success);
		
		if (!success)
		{
			_elementsNotFound = true;
		}
		else
		{
			// Both ends of the drag stay usable while locked.
			_exceptions.Add(_dragPrompt.getOrigin().gameObject);
			_exceptions.Add(_dragPrompt.getTarget().gameObject);
		}
	}
	
	protected void RefreshHighlights(TutorialStep step)
	{
		// With no message pending, highlights are cleared. A null step or a confirm-gated step
		// then gets none, so such a step shows highlights only while its message awaits
		// confirmation.
		if (!HasMessagePending)
		{
			//make sure all highlights are reset when we move on to next step
			Messenger.Broadcast("TUTORIAL_DESELECT_ALL");
			if (!step || step.MessageConfirmRequired) return;
		}
		
		foreach (TutorialHighlight hl in step.Highlights)
		{
			Messenger<string>.Broadcast("TUTORIAL_HIGHLIGHT_ELEMENT", hl.ID);
		}
	}
	
	protected void RefreshElements()
	{
		if (!dirty)
			return;

		// Unlocks first so the previous step's lock and hidden elements are undone before any
		// redraw.
		UnlockUI();

		if ((_currentGuide == null && CurrentTutorial == null) || CurrentStep == null)
		{
			Debug.LogWarning("no active tutorial or step");
			
			// Returns with dirty still set, so a later call retries.
			return;
		}
		
		dirty = false;
		
		_exceptions = new List<GameObject>();
		_elementsNotFound = false;
		
		//first tutorial shows regardless if pre-req satisfied
		if (_currentGuide || _tutorialIndex > 0 || _tutorialIndex == 0 && CurrentStep.PreReqSatisfied)
		{
			RefreshMessage(CurrentStep);
			
			RefreshArrow(CurrentStep);
			
			RefreshDrag(CurrentStep);
			
			RefreshHighlights(CurrentStep);
		}
		else
		{
			//do nothing until all pre-reqs are satisfied
		}

		if (_elementsNotFound)
		{
			Debug.LogWarning("elements not found for " + (_currentGuide ? "guide " + _currentGuide.ID : "tutorial " + CurrentTutorial.ID) + ", step " + CurrentStep.ID);
			// Returns before locking, so the UI stays unlocked when a prompt could not find its
			// element.
			return;
		}
		
		AddExceptionOverrides();

		if (Managers.Tutorial.InTutorial)
		{
			LockUI();
		}
		
	}
	
	/// <summary>
	/// Hides the prompts, detaching them from any parent, and closes the popup and highlights; it
	/// does not unlock the UI.
	/// </summary>
	protected void ClearElements()
	{
		if (_dragPrompt != null && _dragPrompt.gameObject != null)
		{
			_dragPrompt.transform.parent = null;
			_dragPrompt.gameObject.SetActive(false);
		}
		if (_arrowPrompt != null && _arrowPrompt.gameObject != null)
		{
			_arrowPrompt.transform.parent = null;
			_arrowPrompt.gameObject.SetActive(false);
		}
		
		if(_messagePopup.isOpen())
			_messagePopup.CloseTutorial();

		Messenger.Broadcast("TUTORIAL_DESELECT_ALL");
	}
	
	protected void AddExceptionOverrides()
	{
		// Any object carrying a TutorialException stays usable when the UI is locked.
		TutorialException [] oarr = FindObjectsOfType(typeof(TutorialException)) as TutorialException[];
		foreach (TutorialException e in oarr)
			_exceptions.Add(e.gameObject);
	}
	
	protected bool isGuideComplete(int guide)
	{
		// Completion is stored as PlayerPrefs key "guide.<id>" = 1. It is set when a guide starts,
		// so each guide triggers once.
		if (PlayerPrefs.GetInt("guide." + guide, 0) == 1)
			return true;
		return false;
	}
	
	protected void setGuideComplete(int guide)
	{
		PlayerPrefs.SetInt("guide." + guide, 1);
	}
	
	public void SendEvent(string id)
	{
		SendEvent(id, string.Empty, string.Empty, string.Empty);
	}
	
	public void SendEvent(string id, string val)
	{
		SendEvent(id, string.Empty, val, string.Empty);
	}
	
	public void SendEvent(string id, string key, string val)
	{
		SendEvent(id, key, val, string.Empty);
	}
	
	public void SendEvent(string id, string key, string val, string popup)
	{
		// Events are ignored until OnDataLoaded has set Started.
		if (_status != TManagerStatus.Started) return;
		
		// Compared with each requirement through Equals; a requirement that becomes satisfied
		// stays satisfied.
		TutorialFlaqReq flaq = new TutorialFlaqReq{ID = id, Key = key, Value = val, Popup = popup};
		
		if (Disabled)
		{
			if (_currentGuide)
			{
				if (NextStep != null)
				{
					foreach (TutorialFlaqReq preReq in NextStep.Requirements)
						if (!preReq.Satisfied)
							preReq.Satisfied = preReq.Equals(flaq);
				}
				
				// The last step ends the guide; any other step waits for the next one's requirements.
				if (IsCurrentStepSatisfied(CurrentStep) && (NextStep == null || IsNextStepSatisfied(NextStep)))
				{
					GotoNextGuideStep();
				}
			}
			else
			{
				//check for new ones
				foreach (Guide g in _guides)
				{
					// A guide starts only if it is not yet complete and every one of its triggers
					// equals this event; the first such guide wins.
					bool satisfied = true;
					foreach (TutorialFlaqReq preReq in g.Triggers)
					{
						if (isGuideComplete(g.ID) || !preReq.Equals(flaq))
							satisfied = false;
					}
					
					if (satisfied)
					{
						_currentGuide = g;
						_stepIndex = 0;
						setDirty();
						setGuideComplete(g.ID);
						break;
					}
				}
			}

			UpdateTutorial();
		}
		else
		{
			//mission completions, screen loads, etc
			if (CurrentTutorial != null)
			{
				foreach (TutorialFlaqReq completion in CurrentTutorial.Completion)
				{
					if (!completion.Satisfied)
						completion.Satisfied = completion.Equals(flaq);
				}

				if (NextStep != null)
				{
					foreach (TutorialFlaqReq preReq in NextStep.Requirements)
						if (!preReq.Satisfied)
							preReq.Satisfied = preReq.Equals(flaq);
				}
				
				// The current step's own requirements keep collecting until its PreReqSatisfied
				// holds.
				if (CurrentStep != null && !CurrentStep.PreReqSatisfied)
				{
					foreach (TutorialFlaqReq preReq in CurrentStep.Requirements)
						if (!preReq.Satisfied)
							preReq.Satisfied = preReq.Equals(flaq);
				}
			}
			UpdateTutorial();
		}
	}
	
	public void ConfirmMessage()
	{
		if (CurrentStep != null)
		{
			CurrentStep.MessageConfirmed = true;
			// The "confirm" event runs UpdateTutorial, so a confirm-gated step can move forward
			// right away.
			SendEvent("confirm");
		}
	}
}
