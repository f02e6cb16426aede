// Stand-in for the Unity engine's AudioSource and AudioClip: nothing is heard; a source "plays"
// for its clip's length (blank clips last EngineHost.BlankClipLength seconds).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length = EngineHost.BlankClipLength;
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		[EngineState] float mfTime = -1f;

		public bool isPlaying { get { return mfTime >= 0f; } }

		public void Play()
		{
			mfTime = clip != null ? 0f : -1f;
		}

		public void Stop()
		{
			mfTime = -1f;
		}

		/// <summary>An extra sound over whatever plays; it changes neither clip nor isPlaying.</summary>
		public void PlayOneShot(AudioClip clip)
		{
		}

		/// <summary>Real (unscaled) time passes for sound; a looping clip starts over at its end.</summary>
		internal void Advance(float dt)
		{
			if (mfTime < 0f)
			{
				return;
			}
			mfTime += dt;
			if (clip == null || mfTime >= clip.length)
			{
				mfTime = loop && clip != null && clip.length > 0f ? mfTime % clip.length : -1f;
			}
		}
	}
}
