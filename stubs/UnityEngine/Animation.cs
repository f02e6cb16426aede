// Stand-in for the Unity engine's legacy Animation: clips play for their length and fire their
// AnimationEvents (a message to the object's scripts) on the way; no pose is kept.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public sealed class AnimationClip : Object
	{
		/// <summary>Seconds the clip runs (set by the host that builds the scene).</summary>
		public float length;

		internal readonly List<AnimationEvent> mlEvents = new List<AnimationEvent>();

		public void AddEvent(AnimationEvent evt)
		{
			mlEvents.Add(evt);
		}
	}

	public sealed class AnimationState
	{
		public AnimationClip clip;

		public string name { get { return clip.name; } }
	}

	public sealed class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> mlStates = new Dictionary<string, AnimationState>();
		[EngineState] AnimationState mpPlaying;
		[EngineState] float mfTime;

		/// <summary>The default clip; blank (length 0) until set.</summary>
		public AnimationClip clip = new AnimationClip();

		public void AddClip(AnimationClip clip, string newName)
		{
			mlStates[newName] = new AnimationState { clip = clip };
		}

		/// <summary>The state of a clip; a name never added gets a blank clip of that name.</summary>
		public AnimationState this[string name]
		{
			get
			{
				if (!mlStates.TryGetValue(name, out AnimationState state))
				{
					state = new AnimationState { clip = new AnimationClip { name = name } };
					mlStates[name] = state;
				}
				return state;
			}
		}

		public bool isPlaying { get { return mpPlaying != null; } }

		public bool IsPlaying(string name)
		{
			return mpPlaying != null && mpPlaying.name == name;
		}

		public bool Play()
		{
			if (clip.name != "" && mlStates.ContainsKey(clip.name))
			{
				return Play(clip.name);
			}
			return Begin(new AnimationState { clip = clip });
		}

		/// <summary>Plays a clip from its start (its time-0 events fire with the next frame), stopping the one playing.</summary>
		public bool Play(string name)
		{
			return Begin(this[name]);
		}

		/// <summary>Stops the clip playing, if any; no more of its events fire.</summary>
		public void Stop()
		{
			mpPlaying = null;
		}

		bool Begin(AnimationState state)
		{
			mpPlaying = state.clip.length > 0f || state.clip.mlEvents.Count > 0 ? state : null;
			mfTime = -1f;
			return true;
		}

		/// <summary>Moves the playing clip on, firing the events passed; the clip stops at its end.</summary>
		internal void Advance(float dt)
		{
			if (mpPlaying == null)
			{
				return;
			}
			AnimationState state = mpPlaying;
			float from = mfTime;
			mfTime = System.Math.Max(mfTime, 0f) + dt;
			foreach (AnimationEvent e in state.clip.mlEvents.ToArray())
			{
				if (e.time > from && e.time <= mfTime && mpPlaying == state && !mbDestroyed)
				{
					gameObject.SendMessageNow(e.functionName);
				}
			}
			if (mpPlaying == state && mfTime >= state.clip.length)
			{
				mpPlaying = null;
			}
		}
	}
}
