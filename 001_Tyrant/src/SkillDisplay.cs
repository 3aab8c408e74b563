/*
 * Skill icon and label that hide themselves in Awake. SetSkill stores a sprite name and a
 * description and shows the object, but nothing is drawn until Refresh. Refresh shows or hides the
 * object depending on whether either string is non-empty and applies only the non-empty ones.
 * StatusEffectDisplay is a separate data holder.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Combat/Skill Display")]
public class SkillDisplay : MonoBehaviour {

	public tk2dSprite Icon;
	public tk2dTextMesh SkillLabel;

	protected bool _isHidden = false;
	protected string _iconSpriteName;
	protected string _skillDescription;

	void Awake()
	{
		Hide ();
	}

	void Start () {
	
	}

	void Update () {
	
	}

	public void Reset()
	{
		// SetSkill shows the object, so Hide comes after it; Refresh then keeps it hidden because
		// both strings are empty.
		SetSkill(string.Empty, string.Empty);
		Hide ();
		Refresh ();
	}

	public void SetSkill(string iconSpriteName, string skillDescription)
	{
		_iconSpriteName = iconSpriteName;
		_skillDescription = skillDescription;
		Show ();
	}

	public void Highlight( bool isHighlighted )
	{
		if ( isHighlighted )
		{
			SkillLabel.color=Color.green;
		}
		else
		{
			SkillLabel.color=Color.white;
		}
	}

	public void Refresh()
	{
		if ( !string.IsNullOrEmpty(_iconSpriteName) || !string.IsNullOrEmpty(_skillDescription) )
		{
			Show();
		}
		else
		{
			Hide();
		}

		if ( Icon != null && !string.IsNullOrEmpty(_iconSpriteName) )
		{
			Managers.Sprite.SwapSprite(Icon, TSprite.UI, _iconSpriteName);
			Icon.scale = Vector3.one;
		}

		if ( SkillLabel != null && !string.IsNullOrEmpty(_skillDescription) )
		{
			SkillLabel.text = _skillDescription;
		}
	}

	public void Show()
	{
		this.gameObject.SetActive(true);
	}

	public void Hide()
	{
		this.gameObject.SetActive(false);
	}
}

public class StatusEffectDisplay {
	public string SkillID { get; set; }
	public string StatusFlag { get; set; }
	public int Value { get; set; }
}
