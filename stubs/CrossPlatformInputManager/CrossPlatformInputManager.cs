// Stand-in for CrossPlatformInputManager of Unity's Standard Assets: named virtual axes that the
// on-screen sticks and swipes set and the scripts read. Here the host sets them.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		/// <summary>An axis nobody has set reads 0.</summary>
		public static float GetAxis(string name)
		{
			return axes.TryGetValue(name, out float value) ? value : 0f;
		}

		/// <summary>The host has no virtual buttons: none is ever held.</summary>
		public static bool GetButton(string name)
		{
			return false;
		}

		/// <summary>The axis keeps the value until it is set again.</summary>
		public static void SetAxis(string name, float value)
		{
			axes[name] = value;
		}
	}
}
