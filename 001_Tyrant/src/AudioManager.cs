/*
 * Plays music on two sources that swap active and inactive roles, so a new track can crossfade in
 * through iTween ValueTo. Sound effects use one source, or a one-shot clip when that source is
 * busy. Clips are loaded by name from Resources, and effects are cached in SoundBank. Mute state
 * follows the player settings at startup and on every PLAYER_SETTING_UPDATED. Pausing the app
 * silences the active track, and resuming fades it back in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Tyrant/Managers/Audio Manager")]
public class AudioManager : GameManager
{
	public AudioSource musicSource;
	public AudioSource musicSource2;
	public AudioSource soundfxSource;

	public Dictionary<string,AudioClip> SoundBank;
	public AudioClip DefaultSound;

	public string BGMusic;
	public string BGCombat;
	public string BGBoss;

	public string BGVictory;
	public string BGDefeat;

	/// <summary>
	/// The active source is the one heard; FadeComplete swaps the two references after each change
	/// of track.
	/// </summary>
	protected AudioSource _activeMusicSource;
	protected AudioSource _inactiveMusicSource;
	public float MusicCrossFadeTime = 2f;

	/// <summary>
	/// Set while a resume fade runs, so pause events in that time are ignored.
	/// </summary>
	protected bool _appResuming = false;

	public bool MusicMuted
	{
		// Reads as muted only when both music sources are muted.
		get { return musicSource.mute && musicSource2.mute; }
		set { musicSource.mute = value; musicSource2.mute = value; }
	}

	public bool SoundMuted
	{
		get { return soundfxSource.mute; }
		set { soundfxSource.mute = value; }
	}

//-------------------------------------------------------------------------------
	#region Interface
	public override void Startup()
	{
		Messenger.AddListener("PLAYER_SETTING_UPDATED", OnPlayerSettingUpdated);

		// Both references must be set before PlayDefaultMusic, since PlayMusic reads both.
		_activeMusicSource = musicSource;
		_inactiveMusicSource = musicSource2;
		SoundBank = new Dictionary<string, AudioClip>();

		OnPlayerSettingUpdated();
		PlayDefaultMusic();

		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		Messenger.RemoveListener("PLAYER_SETTING_UPDATED", OnPlayerSettingUpdated);
		_status = TManagerStatus.Shutdown;
	}
	#endregion

	private void OnPlayerSettingUpdated()
	{
		SoundMuted = !Managers.Player.SoundSetting;
		MusicMuted = !Managers.Player.MusicSetting;
	}

	// This gets called when the app pauses/resumes
	private void OnApplicationPause(bool paused)
	{
		if( _appResuming ) return;
		if( _activeMusicSource == null ) return;

		if( paused )
		{
			// Mute the music
			_activeMusicSource.volume = 0f;
			// Note: Sounds are taken care of internally by unity
		}
		else
		{
			// Fade in the music when app resumes
			_appResuming = true;
			DoResumeFade();
		}
	}

	private void DoResumeFade()
	{
		if( _activeMusicSource == null )
		{
			_appResuming = false;
			return;
		}

		// We always fade in from 0
		_activeMusicSource.volume = 0f;
		
		// iTween fade
		Hashtable ht = new Hashtable();
		ht.Add("from", 0.1f);
		ht.Add("to", 1f);
		ht.Add("delay", 1.8f);
		ht.Add("time",MusicCrossFadeTime);
		// iTween calls these methods on this GameObject by name, so renaming them would break the
		// fade silently.
		ht.Add("onupdate", "FadeResumeCallBack");
		ht.Add("oncomplete","FadeResumeComplete");
		iTween.ValueTo(this.gameObject, ht);
	}

	private void FadeResumeCallBack(float newValue)
	{
		_activeMusicSource.volume = newValue;
	}

	private void FadeResumeComplete()
	{
		_appResuming = false;
	}

	public void MuteAll()
	{
		MusicMuted = true;
		SoundMuted = true;
	}
	
	public void PlayBossMusic()
	{
		PlayMusic(BGBoss);
	}
	
	public void PlayCombatMusic()
	{
		PlayMusic(BGCombat);
	}
	
	public void PlayDefaultMusic()
	{
		PlayMusic(BGMusic);
	}

	public void PlayVictoryMusic()
	{
		PlayMusic(BGVictory);
	}

	public void PlayDefeatMusic()
	{
		PlayMusic(BGDefeat);
	}

	public void PlayMusic(string clipname)
	{
		PlayMusic(Resources.Load("Audio/Music/" + clipname) as AudioClip);
	}
	
	/**
	 * Play the specified music clip, fading out any currently playing music.
	 */
	public void PlayMusic(AudioClip clip)
	{
		if(musicSource == null)
		{
			Debug.LogError("music source not set");
			return;

		}

		// Check if resume music is playing
		if( ( _activeMusicSource.clip == clip && _activeMusicSource.isPlaying ) || ( _inactiveMusicSource.clip == clip && _inactiveMusicSource.isPlaying ) )
		{
			Debug.Log("Cannot play music " + clip.name + " because it is already playing.");
			return;
		}
		
		// The new track always starts on the inactive source and becomes active only after the
		// swap.
		_inactiveMusicSource.clip = clip;
		_inactiveMusicSource.Play();

		if( _activeMusicSource.isPlaying )
		{
			// iTween fade
			DoFade();
		}
		else
		{
			// Start registers end fade, and ends to end current track
			FadeCallBack(1f);
			FadeComplete();
		}
	}

	public void DoFade()
	{
		Debug.Log("Fading music out");

		// We always fade in from 0
		_inactiveMusicSource.volume = 0f;
		
		// iTween fade
		Hashtable ht = new Hashtable();
		ht.Add("from", 0.1f);
		ht.Add("to", 1f);
		ht.Add("time",MusicCrossFadeTime);
		ht.Add("onupdate", "FadeCallBack");
		ht.Add("oncomplete","FadeComplete");
		iTween.ValueTo(this.gameObject, ht);
	}

	// Call Back function for volume fading
	private void FadeCallBack(float newValue)
	{
		_inactiveMusicSource.volume = newValue;
		// Volumes are complementary: at 0.4 the new track is at 0.4 and the old one at 0.6; the
		// tween starts at 0.1, so the old track first drops to 0.9.
		_activeMusicSource.volume = 1f - newValue;
	}

	private void FadeComplete()
	{
		// Stops the old track, then swaps the references so the new one counts as active.
		_activeMusicSource.Stop();

		AudioSource tempMusic = _inactiveMusicSource;
		_inactiveMusicSource = _activeMusicSource;
		_activeMusicSource = tempMusic;
	}
	
	public void StopMusic()
	{
		_activeMusicSource.Stop();
	}

	public void PauseMusic()
	{
		_activeMusicSource.Pause();
	}

	public void PlaySound(AudioClip clip)
	{
		PlaySound( clip, true );
	}

	public void PlaySound(AudioClip clip, bool playDefault)
	{
		if(SoundMuted) return;

		if( clip == null && playDefault )
		{
			PlaySoundDefault();
		}

		// An idle effect source takes the clip and plays it; otherwise the clip plays as a
		// one-shot at the world origin so overlapping sounds are heard together.
		if( soundfxSource != null && !soundfxSource.isPlaying )
		{
			soundfxSource.clip = clip;
			soundfxSource.Play();
		}
		else if( clip != null )
		{
			AudioSource.PlayClipAtPoint( clip, Vector3.zero );
		}
	}

	public void PlaySound(string clipName)
	{
		PlaySound( clipName, true );
	}

	public void PlaySound(string clipName, bool playDefault)
	{
		// SoundBank is null until Startup creates it.
		if( SoundBank == null ) return; // InApp only

		AudioClip clip = null;
		if( SoundBank.ContainsKey(clipName) )
		{
			clip = SoundBank[clipName];
		}
		else
		{
			Object res = Resources.Load("Audio/" + clipName);
			if( res == null )
			{
				Debug.Log("Missing sound: " + clipName);
				return;
			}

			clip = res as AudioClip;
			// The clip is cached after its first load, so later calls with the same name skip
			// Resources.Load.
			SoundBank[clipName] = clip;
		}
		
		if( clip != null ) PlaySound(clip);
	}

	public void PlaySoundDefault()
	{
		// Does nothing when no default clip has been assigned.
		if( DefaultSound == null ) return;
		PlaySound(DefaultSound);
	}
}
