// Runs the game through the player's scene set-ups and frame loop, on a fresh data folder.
using System;
using System.Collections.Generic;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvacGame.Tests
{
	public abstract class GameTest : IDisposable
	{
		protected readonly List<string> output = new List<string>();
		protected readonly string data = Path.Combine(Path.GetTempPath(), "evacgame-" + Guid.NewGuid().ToString("N"));

		protected GameTest()
		{
			Environment.SetEnvironmentVariable("UNITY_DATA", data);
			Environment.SetEnvironmentVariable("UNITY_HOSTS", null);
			Environment.SetEnvironmentVariable("UNITY_LANGUAGE", null);
			EngineHost.Output = output.Add;
		}

		/// <summary>Starts the program on a scene; a second call is a restart that keeps the saved data.</summary>
		protected void Start(string scene) { Host.Start(scene); }

		protected void Run(params string[] commands)
		{
			foreach (string command in commands)
				Host.Execute(command);
			Assert.Empty(EngineHost.errors);
		}

		protected string Screen { get { return Host.Show(); } }

		protected static UserPassenger User { get { return GameObject.Find("MaleUser").GetComponent<UserPassenger>(); } }
		protected static Vector3 Place(string path) { return Scenes.Find(path).transform.position; }
		protected static AudioSource Voice(string name) { return GameObject.Find(name).GetComponent<AudioSource>(); }

		/// <summary>The left stick forward (way -1: back) for the seconds.</summary>
		protected void Walk(double seconds, int way = 1) { Run("axis Vertical " + way, "wait " + seconds, "axis Vertical 0"); }
		/// <summary>A swipe to the right (way -1: left) for the seconds.</summary>
		protected void Turn(double seconds, int way = 1) { Run("axis HorizontalR " + way, "wait " + seconds, "axis HorizontalR 0"); }

		/// <summary>Runs until the level's clock reaches the time.</summary>
		protected void Until(double seconds)
		{
			for (int i = 0; i < 3000 && Level1Tests.Clock < seconds; i++)
				Run("wait 0.1");
		}

		/// <summary>From the menu, the levels before it played: the level's card, a tap, then the touch to start.</summary>
		protected void StartLevel(int level, string language = "", int subtitles = 0)
		{
			Start("EG_Menu_Mobile");
			PlayerPrefs.SetInt("GraphicsWarningShown", 1);
			PlayerPrefs.SetInt("TutorialPlayed", 1);
			for (int i = 1; i < level; i++)
				PlayerPrefs.SetString("LV" + i + "BestScoreWings", "Gold");
			PlayerPrefs.SetString("Language", language);
			PlayerPrefs.SetInt("UseSubtitles", subtitles);
			PlayerPrefs.Save();
			Start("EG_Menu_Mobile");
			Run("click GUI/Main/PlayButton ShowMenu GUI/Levels", "click GUI/Levels/PointsPanel/Point" + level + " GoToLevel " + level, "wait 1");
			Run("click GUI/Levels/LevelPanel/Level_0" + level + "/Base/Unlocked TouchLevel " + level, "touch began 500 500", "touch ended 505 500", "wait 1");
			if (!Screen.Contains("TouchToStartButton"))
				Run("wait 0.5");
			Run("click GUI/Loading/TouchToStartButton ContinueToScene", "wait 1");
		}

		public virtual void Dispose()
		{
			EngineHost.Reset();
			if (Directory.Exists(data))
				Directory.Delete(data, true);
		}
	}
}
