// Stand-in for UnityEngine.Animation (Unity engine): legacy clips by name; a played clip's time runs on with the frames and it stops at its end. Nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour
	{
		List<AnimationState> states = new List<AnimationState>();

		public AnimationClip clip;
		public bool playAutomatically = true;

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in states)
				{
					if (s.name == name)
						return s;
				}
				if (clip && clip.name == name)
					return AddState(clip, name);
				return null;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in states)
				{
					if (s.playing)
						return true;
				}
				return false;
			}
		}

		AnimationState AddState(AnimationClip c, string name)
		{
			AnimationState s = new AnimationState();
			s.clip = c;
			s.name = name;
			states.Add(s);
			return s;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = this[newName];
			if (s == null)
				AddState(clip, newName);
			else
				s.clip = clip;
		}

		public void RemoveClip(AnimationClip clip)
		{
			states.RemoveAll(s => s.clip == clip);
		}

		public bool Play()
		{
			return clip && Play(clip.name);
		}

		// Stops the others and plays this one from its start.
		public bool Play(string animation)
		{
			AnimationState played = this[animation];
			if (played == null)
				return false;
			foreach (AnimationState s in states)
			{
				s.playing = false;
				s.enabled = false;
			}
			played.playing = true;
			played.enabled = true;
			played.time = 0f;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in states)
			{
				s.playing = false;
				s.enabled = false;
				s.time = 0f;
			}
		}

		void Start()
		{
			if (playAutomatically && clip)
				Play();
		}

		// An enabled playing state's time moves by its speed; at its length it stops.
		void Update()
		{
			foreach (AnimationState s in states.ToArray())
			{
				if (!s.playing || !s.enabled)
					continue;
				s.time += Time.deltaTime * s.speed;
				if (s.time >= s.length)
				{
					s.playing = false;
					s.enabled = false;
					s.time = 0f;
				}
			}
		}
	}
}
