// Stand-in for UnityEngine.Animator (Unity engine): remembers its parameters and the state last played; nothing plays.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		static readonly Dictionary<int, string> stateNames = new Dictionary<int, string>();

		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		string stateName = "";
		int stateHash = StringToHash("");
		bool playback;
		float normalizedTime;

		public float speed = 1f;
		public float playbackTime;

		public static int StringToHash(string name)
		{
			int hash = 17;
			foreach (char c in name ?? "")
				hash = hash * 31 + c;
			stateNames[hash] = name;
			return hash;
		}

		// Bools and triggers (a trigger reads true until reset).
		public bool GetBool(string name)
		{
			bool value;
			return bools.TryGetValue(name, out value) && value;
		}

		public void SetBool(string name, bool value)
		{
			bools[name] = value;
		}

		public void SetTrigger(string name)
		{
			bools[name] = true;
		}

		public void ResetTrigger(string name)
		{
			bools[name] = false;
		}

		public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
		{
			Play(StringToHash(stateName), layer, normalizedTime);
		}

		public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f)
		{
			string name;
			stateHash = stateNameHash;
			stateName = stateNames.TryGetValue(stateNameHash, out name) ? name : "";
			this.normalizedTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
		}

		/// <summary>
		/// This only sets a flag, so recorded frames are never played back, unlike in Unity.
		/// </summary>
		public void StartPlayback()
		{
			playback = true;
		}

		/// <summary>
		/// The normalized time stays where Play left it and the length is always 1, whereas in
		/// Unity the time advances as the state plays.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.name = stateName;
			info.shortNameHash = stateHash;
			info.normalizedTime = normalizedTime;
			info.length = 1f;
			return info;
		}
	}
}
