// Stand-ins for Unity's static services: Time advanced by the frame loop, Input fed by the host,
// Application, Screen, Cursor, QualitySettings, SystemInfo, Debug and Random.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float timeScale = 1f;
		public static int frameCount { get; private set; }

		internal static void Advance(float step)
		{
			frameCount++;
			deltaTime = step * timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			time = deltaTime = 0f;
			timeScale = 1f;
			frameCount = 0;
		}
	}

	public enum KeyCode { None, Escape }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
	}

	/// <summary>Fed by the host: keys are down for one frame, a touch lasts one frame.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static Touch[] currentTouches = new Touch[0];

		public static void PressKey(KeyCode key) { keysDown.Add(key); }
		public static void SetTouch(TouchPhase phase, Vector2 position) { currentTouches = new[] { new Touch { phase = phase, position = position } }; }

		internal static void EndFrame()
		{
			keysDown.Clear();
			currentTouches = new Touch[0];
		}

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		/// <summary>There is no joystick or mouse: every axis reads 0.</summary>
		public static float GetAxis(string axisName) { return 0f; }
		public static int touchCount { get { return currentTouches.Length; } }
		public static Touch[] touches { get { return (Touch[])currentTouches.Clone(); } }
	}

	public enum CursorLockMode { None, Locked, Confined }

	public static class Cursor
	{
		public static bool visible = true;
		public static CursorLockMode lockState;
	}

	public enum SystemLanguage { English, French, German, Italian, Spanish, Unknown }

	public static class Application
	{
		/// <summary>The setting UNITY_LANGUAGE (a SystemLanguage name) overrides the machine's language.</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				string name = Environment.GetEnvironmentVariable("UNITY_LANGUAGE");
				if (string.IsNullOrEmpty(name))
					name = System.Globalization.CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0];
				return Enum.TryParse(name, out SystemLanguage language) ? language : SystemLanguage.Unknown;
			}
		}

		/// <summary>The setting UNITY_DATA names the folder; by default ~/.evacgame.</summary>
		public static string persistentDataPath
		{
			get { return Environment.GetEnvironmentVariable("UNITY_DATA") ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".evacgame"); }
		}

		public static void OpenURL(string url) { EngineHost.Output("open url: " + url); }

		public static void Quit()
		{
			EngineHost.quitRequested = true;
			EngineHost.Output("quit");
		}
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class Screen
	{
		public static Resolution currentResolution { get; private set; } = new Resolution { width = 1920, height = 1080 };
		public static void SetResolution(int width, int height, bool fullscreen) { currentResolution = new Resolution { width = width, height = height }; }
	}

	public static class QualitySettings
	{
		public static float lodBias = 1f;
		static int level;
		public static void SetQualityLevel(int index) { level = index; }
	}

	public static class SystemInfo
	{
		/// <summary>Stable for this machine and user.</summary>
		public static string deviceUniqueIdentifier
		{
			get { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant(); }
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
	}

	public static class Random
	{
		static readonly System.Random generator = new System.Random();
		public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
		/// <summary>max is excluded.</summary>
		public static int Range(int min, int max) { return generator.Next(min, max); }
	}
}
