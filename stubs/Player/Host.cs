// The host's frame loop and typed commands, doing Unity's part for the game's scripts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

namespace Player
{
	public static class Host
	{
		public const float FrameStep = 1f / 30f;
		/// <summary>The virtual axes the commands set, put back to 0 by a fresh start.</summary>
		static readonly HashSet<string> axesSet = new HashSet<string>();

		/// <summary>A fresh start of the program on the named scene, with its first frame run.</summary>
		public static void Start(string scene)
		{
			EngineHost.Reset();
			foreach (string axis in axesSet)
				CrossPlatformInputManager.SetAxis(axis, 0f);
			EngineHost.SceneSetup = Scenes.SetUp;
			Resources.prefabs["Prefabs/GameOverFire"] = new[] { typeof(Fire) };
			Resources.prefabs["Prefabs/ElevgenRandom"] = new[] { typeof(ElevgenRandom) };
			Resources.prefabs["Prefabs/Debris"] = new[] { typeof(Animator) };
			EngineHost.LoadNow(scene);
			EngineHost.RunFrame(FrameStep);
		}

		public static void Wait(float seconds)
		{
			for (float t = 0; t < seconds - 1e-4f && !EngineHost.quitRequested; t += FrameStep)
				EngineHost.RunFrame(FrameStep);
		}

		/// <summary>Runs one typed command; false once the game has quit or was told to.</summary>
		public static bool Execute(string line)
		{
			string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return true;
			try
			{
				switch (words[0])
				{
					case "key":
						Input.PressKey(Enum.Parse<KeyCode>(words[1], true));
						EngineHost.RunFrame(FrameStep);
						break;
					case "axis":
						CrossPlatformInputManager.SetAxis(words[1], Number(words[2]));
						axesSet.Add(words[1]);
						EngineHost.RunFrame(FrameStep);
						break;
					case "touch":
						string[] xy = words[2].Split(' ');
						Input.SetTouch(Enum.Parse<TouchPhase>(words[1], true), new Vector2(Number(xy[0]), Number(xy[1])));
						EngineHost.RunFrame(FrameStep);
						break;
					case "click":
						string[] rest = words[2].Split(' ', 2);
						Click(words[1], rest[0], rest.Length > 1 ? rest[1] : null);
						EngineHost.RunFrame(FrameStep);
						break;
					case "wait":
						Wait(Number(words[1]));
						break;
					case "show":
						EngineHost.Output(Show());
						break;
					case "quit":
						return false;
					default:
						EngineHost.Output("unknown command: " + words[0]);
						break;
				}
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
			{
				EngineHost.Output("bad command: " + line.Trim());
			}
			return !EngineHost.quitRequested;
		}

		static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		/// <summary>As a button's onClick: the clicked object becomes the selected one, then the public
		/// method runs on a component of that object or of its nearest parent that has it, or else on the first
		/// script in the scene that has it.
		/// An object argument is found by its path, active or not, as an inspector reference would be.</summary>
		public static void Click(string path, string method, string argument)
		{
			GameObject clicked = GameObject.Find(path);
			if (clicked == null)
			{
				EngineHost.Output("no active object " + path);
				return;
			}
			if (EventSystem.current)
				EventSystem.current.SetSelectedGameObject(clicked);
			IEnumerable<Component> targets = Enumerable.Empty<Component>();
			for (Transform t = clicked.transform; t != null; t = t.parent)
				targets = targets.Concat(t.gameObject.components);
			targets = targets.Concat(EngineHost.AllObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.components));
			foreach (Component target in targets.ToList())
			{
				MethodInfo m = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
					.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (argument == null ? 0 : 1));
				if (m == null || !target)
					continue;
				object[] args = argument == null ? new object[0] : new[] { Argument(m.GetParameters()[0].ParameterType, argument) };
				try
				{
					m.Invoke(target, args);
				}
				catch (TargetInvocationException e)
				{
					EngineHost.Fail(e.InnerException);
				}
				return;
			}
			EngineHost.Output("nothing answers " + method + " on " + path);
		}

		static object Argument(Type type, string text)
		{
			if (type == typeof(string))
				return text;
			if (type == typeof(GameObject))
				return Scenes.Find(text);
			if (typeof(Component).IsAssignableFrom(type))
				return Scenes.Find(text)?.GetComponent(type);
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}

		public static string PathOf(GameObject go)
		{
			return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
		}

		/// <summary>Inside a RectMask2D of zero width or height.</summary>
		static bool Clipped(Transform t)
		{
			for (Transform p = t.parent; p != null; p = p.parent)
				if (p.GetComponent<RectMask2D>() && p is RectTransform rect && (rect.sizeDelta.x <= 0 || rect.sizeDelta.y <= 0))
					return true;
			return false;
		}

		/// <summary>What the screen shows: each active text with its path, and each active image's sprite name, unless a mask clips them away or they are wholly transparent.</summary>
		public static string Show()
		{
			List<string> lines = new List<string>();
			foreach (GameObject go in EngineHost.AllObjects().Where(g => g.activeInHierarchy && !Clipped(g.transform)))
			{
				Text text = go.GetComponent<Text>();
				if (text && text.enabled && text.color.a > 0f)
					lines.Add("text " + PathOf(go) + ": " + text.text);
				Image image = go.GetComponent<Image>();
				if (image && image.enabled && image.sprite && image.color.a > 0f)
					lines.Add("image " + PathOf(go) + ": " + image.sprite.name);
			}
			return string.Join(Environment.NewLine, lines);
		}
	}
}
