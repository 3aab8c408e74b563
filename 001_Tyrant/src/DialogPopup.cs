using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Speech popup: shows MissionSpeechLines one at a time with the speaker's portrait. onTapNext
/// moves to the next line. After the last line a plain dialog closes, while a tutorial message
/// stays until the tutorial closes it, and is confirmed through Tutorial.ConfirmMessage when the
/// step asked for that. Lines that need no confirmation move on by themselves every LineSeconds.
/// </summary>
public class DialogPopup : Popup
{
	public tk2dSprite portrait;
	public tk2dSprite icon;
	public tk2dTextMesh iconLabel;
	public SkillDisplay skill;
	public float LineSeconds = 4f;

	protected List<MissionSpeechLine> _source;
	protected List<MissionSpeechLine> _lines = new List<MissionSpeechLine>();
	protected int _line;
	protected bool _confirmRequired;
	protected bool _tutorial;
	protected float _lineTime;

	public void loadLines(List<MissionSpeechLine> lines, bool confirmRequired)
	{
		load(lines, confirmRequired, false);
	}

	public void loadTutorial(List<MissionSpeechLine> messages, bool confirmRequired)
	{
		// The tutorial reloads its step's messages on every refresh; the same list keeps its place.
		if (_tutorial && _isOpen && messages == _source)
			return;
		load(messages, confirmRequired, true);
	}

	protected void load(List<MissionSpeechLine> lines, bool confirmRequired, bool tutorial)
	{
		_source = lines;
		_lines = new List<MissionSpeechLine>(lines);
		_line = 0;
		_confirmRequired = confirmRequired;
		_tutorial = tutorial;
		showLine();
		OpenPopup();
	}

	public void CloseTutorial()
	{
		if (_tutorial)
			ClosePopup();
	}

	/// <summary>
	/// Navigation empties the ScreenManager's popup stacks. A dialog still showing after the load
	/// is registered again while it has lines left, otherwise it is hidden.
	/// </summary>
	public void onScreenLoaded()
	{
		if (!gameObject.activeSelf || Managers.ScreenMgr.IsPopupOpen)
			return;
		_isOpen = false;
		if (_lines.Count > 0 && _line < _lines.Count)
			OpenPopup();
		else
			gameObject.SetActive(false);
	}

	public void onTapNext()
	{
		Managers.Audio.PlaySound(ButtonTappedSound);
		nextLine();
	}

	protected void nextLine()
	{
		if (_line < _lines.Count - 1)
		{
			_line++;
			showLine();
		}
		else if (!_tutorial)
		{
			_lines.Clear();
			ClosePopup();
		}
		else if (_confirmRequired)
		{
			Managers.Tutorial.ConfirmMessage();
		}
	}

	protected void Update()
	{
		if (_confirmRequired || !_isOpen)
			return;
		_lineTime += Time.deltaTime;
		// A tutorial message keeps its last line up.
		if (_lineTime >= LineSeconds && (!_tutorial || _line < _lines.Count - 1))
			nextLine();
	}

	protected void showLine()
	{
		_lineTime = 0f;
		if (_line >= _lines.Count)
			return;

		MissionSpeechLine line = _lines[_line];
		messageLabel.text = line.Speech;
		Managers.Sprite.SwapSprite(portrait, TSprite.UI, line.CommanderID);
		// Enemy speakers face the other way.
		float x = Mathf.Abs(portrait.scale.x);
		portrait.scale = new Vector3(line.isEnemy ? -x : x, portrait.scale.y, portrait.scale.z);

		bool hasIcon = !string.IsNullOrEmpty(line.Icon);
		icon.gameObject.SetActive(hasIcon);
		if (hasIcon)
		{
			Managers.Sprite.SwapSprite(icon, TSprite.UI, line.Icon);
			iconLabel.text = line.IconName;
		}

		if (string.IsNullOrEmpty(line.Skill))
		{
			skill.Reset();
		}
		else
		{
			skill.SetSkill(Managers.Card.getSkillIcon(line.Skill), Managers.Card.getSkillName(line.Skill));
			skill.Refresh();
		}
	}
}
