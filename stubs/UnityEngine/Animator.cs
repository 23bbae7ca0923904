// Stand-in for Unity's Animator: it keeps its parameters and a current state. A trigger, Play or
// CrossFade enters the state of that name for a stand-in clip length, then the default state comes
// back. The controller's transitions on parameters come from a short table that the scene set-up
// gives. In the default state the body walks forward at the Speed float, as root motion would.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		/// <summary>The controller table: setting the bool parameter to value, while the bool also is
		/// true, enters the state.</summary>
		public readonly List<(string parameter, bool value, string also, string state)> controller = new List<(string, bool, string, string)>();
		public string defaultState = "Idle";
		/// <summary>The length of every stand-in clip, in seconds.</summary>
		public float clipLength = 1f;

		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		string state;
		float stateTime;
		float transitionLeft;

		public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }

		public void SetBool(string name, bool value)
		{
			bool changed = GetBool(name) != value;
			bools[name] = value;
			if (changed)
				foreach (var row in controller)
					if (row.parameter == name && row.value == value && (row.also == null || GetBool(row.also)))
						Enter(row.state, 0f);
		}

		public void SetFloat(string name, float value) { floats[name] = value; }
		public void SetTrigger(string name) { Enter(name, 0f); }
		public void Play(string stateName) { Enter(stateName, 0f); }
		/// <summary>The duration is a fraction of the clip, as Unity's normalized transition duration.</summary>
		public void CrossFade(string stateName, float normalizedTransitionDuration) { Enter(stateName, normalizedTransitionDuration); }

		void Enter(string stateName, float normalizedTransitionDuration)
		{
			state = stateName == defaultState ? null : stateName;
			stateTime = 0f;
			transitionLeft = normalizedTransitionDuration * clipLength;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(state ?? defaultState, stateTime / clipLength); }
		public bool IsInTransition(int layerIndex) { return transitionLeft > 0f; }

		/// <summary>Run by the frame loop after the coroutines.</summary>
		internal void Advance(float deltaTime)
		{
			stateTime += deltaTime;
			transitionLeft -= deltaTime;
			if (state != null && stateTime >= clipLength)
				Enter(defaultState, 0f);
			if (state == null && floats.TryGetValue("Speed", out float speed))
				transform.position += transform.forward * speed * deltaTime;
		}
	}

	public struct AnimatorStateInfo
	{
		readonly string name;

		internal AnimatorStateInfo(string name, float normalizedTime)
		{
			this.name = name;
			this.normalizedTime = normalizedTime;
		}

		/// <summary>0 when the state is entered, 1 at the end of its clip.</summary>
		public float normalizedTime { get; }
		public bool IsName(string name) { return this.name == name; }
	}
}
