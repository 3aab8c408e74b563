// Stand-in for UnityEngine's AudioSource and AudioClip (the engine is not here): there is no sound
// card, so a source only keeps its clip, volume, mute and playing state.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal AudioClip()
		{
		}
	}

	public sealed class AudioSource : Behaviour
	{
		private AudioClip _clip;
		private bool _playing, _mute;
		private float _volume = 1f;

		public AudioClip clip
		{
			get { return _clip; }
			set { _clip = value; }
		}

		// A clip plays until Stop or Pause: clips have no length here.
		public bool isPlaying
		{
			get { return _playing && _clip != null; }
		}

		public bool mute
		{
			get { return _mute; }
			set { _mute = value; }
		}

		public float volume
		{
			get { return _volume; }
			set { _volume = value < 0f ? 0f : value > 1f ? 1f : value; }
		}

		public void Play()
		{
			_playing = _clip != null;
		}

		public void Pause()
		{
			_playing = false;
		}

		public void Stop()
		{
			_playing = false;
		}

		// A one-shot sound with no sound card: there is nothing to keep.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
		}
	}
}
