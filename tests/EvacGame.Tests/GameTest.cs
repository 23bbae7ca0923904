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

		public void Dispose()
		{
			EngineHost.Reset();
			if (Directory.Exists(data))
				Directory.Delete(data, true);
		}
	}
}
