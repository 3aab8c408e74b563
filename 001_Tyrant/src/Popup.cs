using UnityEngine;

/// <summary>
/// Base of every popup. A popup is opened and closed through the ScreenManager, which keeps the
/// popup stacks and calls show, hide, stack and unstack; the object stays inactive until opened.
/// </summary>
public class Popup : MonoBehaviour
{
	public int priority = 0;
	public bool IsModal = true;
	public AudioClip ButtonTappedSound;
	public tk2dTextMesh titleLabel;
	public tk2dTextMesh messageLabel;
	public float StackedScale = 0.9f;

	protected bool _isOpen;
	protected bool _isStacked;
	protected Vector3 _baseScale = Vector3.one;

	protected virtual void Awake()
	{
		_baseScale = transform.localScale;
	}

	/// <summary>
	/// A popup left switched on in the scene is hidden until something opens it. OpenPopup can run
	/// before this, and then the popup stays up.
	/// </summary>
	protected void Start()
	{
		if (!_isOpen)
			gameObject.SetActive(false);
	}

	public virtual void OpenPopup()
	{
		Managers.ScreenMgr.Open(this);
	}

	public void OpenPopup(string title, string message)
	{
		setTitle(title);
		if (messageLabel != null)
			messageLabel.text = message;
		OpenPopup();
	}

	/// <summary>
	/// Closing a popup that is not the active one does nothing (ScreenManager.Close ignores it).
	/// </summary>
	public virtual void ClosePopup()
	{
		Managers.ScreenMgr.Close(this);
	}

	public void setTitle(string title)
	{
		if (titleLabel != null)
			titleLabel.text = title;
	}

	public bool isOpen()
	{
		return _isOpen;
	}

	/// <summary>
	/// Open and not covered by another popup.
	/// </summary>
	public bool isShowing()
	{
		return _isOpen && !_isStacked;
	}

	// Hooks for subclasses: onShow runs on every show (and when the open popup is opened again),
	// onHide when the popup is closed.
	public virtual void onShow()
	{
	}

	public virtual void onHide()
	{
	}

	public void show()
	{
		_isOpen = true;
		_isStacked = false;
		transform.localScale = _baseScale;
		onShow();
	}

	/// <summary>
	/// Subclasses rely on the object being switched off here, so their OnDisable removes listeners
	/// and stops timers.
	/// </summary>
	public void hide()
	{
		_isOpen = false;
		_isStacked = false;
		transform.localScale = _baseScale;
		onHide();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// A popup covered by another one stays open and shrinks back; unstack reverses that without
	/// running onShow again.
	/// </summary>
	public void stack()
	{
		_isStacked = true;
		transform.localScale = _baseScale * StackedScale;
	}

	public void unstack()
	{
		_isOpen = true;
		_isStacked = false;
		transform.localScale = _baseScale;
	}
}
