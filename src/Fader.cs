using UnityEngine;

namespace Utility {

	/// <summary>
	/// A value between 0 and 1 that fades up or down over a duration. Nothing ticks it: the value
	/// is worked out from the game time whenever it is read.
	/// </summary>
	public class Fader {

		public enum Directions { up, down }

		Directions direction;
		/// <summary>Seconds a whole fade, from 0 to 1 or back, takes.</summary>
		float duration;
		float speed;
		bool fading;
		/// <summary>The value when the current fade began, or the value it stays at.</summary>
		float startValue;
		float startTime;

		public Fader (float startValue, Directions direction, float duration) {
			this.startValue = startValue;
			this.direction = direction;
			this.duration = duration;
		}

		/// <summary>Holds the value where it is and sets the duration of the next fades.</summary>
		public void Reset (float duration) {
			startValue = GetValue ();
			fading = false;
			this.duration = duration;
		}

		/// <summary>Fades from the current value up to 1, speed times as fast as the duration says.</summary>
		public void StartFadeUp (int speed) {
			StartFade (Directions.up, speed);
		}

		/// <summary>Fades from the current value down to 0, speed times as fast as the duration says.</summary>
		public void StartFadeDown (int speed) {
			StartFade (Directions.down, speed);
		}

		void StartFade (Directions direction, int speed) {
			startValue = GetValue ();
			startTime = Time.time;
			this.direction = direction;
			this.speed = speed;
			fading = true;
		}

		/// <summary>The linear value, 0 when fully down and 1 when fully up.</summary>
		public float GetValue () {
			if (!fading) {
				return startValue;
			}
			float change = (Time.time - startTime) * speed / duration;
			return Mathf.Clamp01 (direction == Directions.up ? startValue + change : startValue - change);
		}

		/// <summary>The value eased in and out along half a cosine wave, for smooth alphas.</summary>
		public float GetCosValue () {
			return 0.5f - 0.5f * Mathf.Cos (GetValue () * Mathf.PI);
		}
	}
}
