// Stand-in for Unity's Animator: it keeps its parameters and a current state. A trigger, Play or
// CrossFade enters the state of that name for a stand-in clip length, then the resting state comes
// back. The controller's transitions on parameters come from a short table that the scene set-up
// gives. In the default state the body walks forward at the Speed float, as root motion would; a
// side step ("SideStepLeft") or a step onto the aisle ("StepOnRightAisleFrontFacing") carries it
// stepWidth to that side over the clip.
// States are told apart by their short names: "Locomotion.Idle" is the state "Idle".
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		/// <summary>The controller table: setting the bool parameter to value, or firing the trigger
		/// (value true), while the bools in also hold, enters the state; the last row that fits wins.
		/// also lists bool names, separated by spaces, "!" before a name for false; null for none. A
		/// row with no parameter names the resting state while its bools hold; else it is defaultState.</summary>
		public List<(string parameter, bool value, string also, string state)> controller = new List<(string, bool, string, string)>();
		public string defaultState = "Idle";
		/// <summary>The length of every stand-in clip, in seconds.</summary>
		public float clipLength = 1f;
		/// <summary>How far a step carries the body: from seat to seat, or from the seat beside the aisle onto it.</summary>
		const float stepWidth = 0.5f;

		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		string state;
		string transition;
		float stateTime;
		float transitionLeft;

		public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }

		public void SetBool(string name, bool value)
		{
			bool changed = GetBool(name) != value;
			bools[name] = value;
			if (changed)
				Fire(name, value, null);
		}

		public void SetFloat(string name, float value) { floats[name] = value; }
		/// <summary>The stand-in has one clip a state, so integer variants change nothing.</summary>
		public void SetInteger(string name, int value) { }
		/// <summary>A trigger with no row in the table enters the state of its name.</summary>
		public void SetTrigger(string name) { Fire(name, true, name); }
		public void Play(string stateName) { Enter(stateName, 0f); }
		/// <summary>The duration is a fraction of the clip, as Unity's normalized transition duration.</summary>
		public void CrossFade(string stateName, float normalizedTransitionDuration) { Enter(stateName, normalizedTransitionDuration); }

		void Fire(string parameter, bool value, string stateName)
		{
			foreach (var row in controller)
				if (row.parameter == parameter && row.value == value && Holds(row.also))
					stateName = row.state;
			if (stateName != null)
				Enter(stateName, 0f);
		}

		bool Holds(string also)
		{
			if (also != null)
				foreach (string name in also.Split(' '))
					if (GetBool(name.TrimStart('!')) == name.StartsWith("!"))
						return false;
			return true;
		}

		internal static string ShortName(string stateName) { return stateName.Substring(stateName.LastIndexOf('.') + 1); }

		string Resting()
		{
			string resting = defaultState;
			foreach (var row in controller)
				if (row.parameter == null && Holds(row.also))
					resting = row.state;
			return resting;
		}

		string Current { get { return ShortName(state ?? Resting()); } }

		void Enter(string stateName, float normalizedTransitionDuration)
		{
			transition = Current + " -> " + ShortName(stateName);
			state = ShortName(stateName) == ShortName(Resting()) ? null : stateName;
			stateTime = 0f;
			transitionLeft = normalizedTransitionDuration * clipLength;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(Current, stateTime / clipLength); }
		public bool IsInTransition(int layerIndex) { return transitionLeft > 0f; }
		/// <summary>Named "From -> To" while in transition.</summary>
		public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) { return new AnimatorTransitionInfo(IsInTransition(layerIndex) ? transition : string.Empty); }

		/// <summary>Run by the frame loop after the coroutines.</summary>
		internal void Advance(float deltaTime)
		{
			float before = stateTime;
			stateTime += deltaTime;
			transitionLeft -= deltaTime;
			if (state != null && (Current.StartsWith("SideStep") || Current.StartsWith("StepOn") && Current.Contains("Aisle")))
				transform.position += transform.right * (Current.Contains("Left") ? -stepWidth : stepWidth) * (Mathf.Min(stateTime, clipLength) - before) / clipLength;
			if (state != null && stateTime >= clipLength)
				Enter(Resting(), 0f);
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
		/// <summary>A short name, or one with its layer or sub-state machine before a dot.</summary>
		public bool IsName(string name) { return this.name == Animator.ShortName(name); }
	}

	public struct AnimatorTransitionInfo
	{
		readonly string name;

		internal AnimatorTransitionInfo(string name) { this.name = name; }

		public bool IsName(string name) { return this.name == name; }
	}
}
