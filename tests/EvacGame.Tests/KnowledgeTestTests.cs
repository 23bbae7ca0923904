// The knowledge test (scene EG_Test) through the player, with the stand-in data server taking its records.
using System;
using System.IO;
using System.Linq;
using Server;
using UnityEngine;
using Xunit;

namespace EvacGame.Tests
{
	/// <summary>
	/// Runs the knowledge test scene against a local server and reads back the records that server
	/// writes to KnowledgeTest.jsonl in the test data folder. The constructor points UNITY_HOSTS at
	/// the server's port before any scene starts. Tick and Next turn a page number and an option
	/// index into click commands, Answer puts them together for one page, and key holds the right
	/// options for each of the 12 pages. The tests cover which request page opens on a first and a
	/// later run, the rule that Next needs a ticked option, the final score of a full run, and the
	/// record left by quitting part way.
	/// </summary>
	public class KnowledgeTestTests : GameTest
	{
		/// <summary>
		/// The start button on the first request shows question 1.
		/// </summary>
		const string Begin = "click TestGUI/Request_First/Base/StartButton ShowMenu TestGUI/Question_1";
		const string Quit = "click TestGUI/Request_Exit/Base/QuitButton QuitTest";
		// The answer key, as option indexes a question.
		static readonly int[][] key = { new[] { 1, 2, 3 }, new[] { 1 }, new[] { 3 }, new[] { 2 }, new[] { 2, 3 }, new[] { 4 },
			new[] { 1, 2 }, new[] { 4 }, new[] { 3 }, new[] { 1 }, new[] { 2, 3 }, new[] { 0, 2 } };
		readonly StandInServer server;

		public KnowledgeTestTests()
		{
			server = new StandInServer(0, Path.Combine(data, "server"));
			// This is set in the constructor so that it is in place before any Start launches a
			// scene.
			Environment.SetEnvironmentVariable("UNITY_HOSTS", "data.example=127.0.0.1:" + server.Port);
		}

		/// <summary>
		/// The server is stopped before the base cleanup runs.
		/// </summary>
		public override void Dispose() { server.Dispose(); base.Dispose(); }

		static string Tick(int q, int option)
		{
			// The last number is ten per page plus the option index. For example, question 3
			// option C (index 2) gives "Answer_C ChangeAnswer 22".
			return "click TestGUI/Question_" + q + "/Base/Answer_" + (char)('A' + option) + " ChangeAnswer " + ((q - 1) * 10 + option);
		}

		static string Next(int q)
		{
			// After page 12, Next leads to the Results page rather than a thirteenth question.
			return "click TestGUI/Question_" + q + "/Base/NextButton ShowMenu TestGUI/" + (q < 12 ? "Question_" + (q + 1) : "Results");
		}

		/// <summary>Ticks the options on page q, then presses Next.</summary>
		void Answer(int q, params int[] options)
		{
			// The ticks come before Next in one Run. With no options, Answer presses Next with
			// nothing ticked.
			Run(options.Select(o => Tick(q, o)).Append(Next(q)).ToArray());
		}

		JSONObject[] Records()
		{
			string file = Path.Combine(data, "server", "KnowledgeTest.jsonl");
			// A missing file means no record arrived, which gives an empty array.
			return File.Exists(file) ? File.ReadAllLines(file).Select(line => new JSONObject(line)).ToArray() : new JSONObject[0];
		}

		[Fact]
		public void FirstRunAsksTheFirstRequestAndLaterRunsTheSecond()
		{
			Start("EG_Test");
			// Starting the scene a second time, before any quit, still shows the first request.
			Start("EG_Test");
			Assert.Contains("Request_First/Base/Text", Screen);
			Run("key Escape", Quit, "wait 0.1");
			Start("EG_Test");
			Assert.Contains("Request_Second/Base/Text", Screen);
			Assert.DoesNotContain("Request_First", Screen);
			Run("key Escape", Quit, "wait 0.1");
			// Each quit sends one record. PrePost is 0 for the first request's run and 1 for the
			// second.
			Assert.Equal(new[] { 0f, 1f }, Records().Select(r => r["PrePost"].n));
			// The value is -1 when the test is quit before any page was completed.
			Assert.Equal(-1, Records()[0]["LastCompletedQuestion"].n);
		}

		[Fact]
		public void AnswerButtonTogglesAndNextNeedsATick()
		{
			Start("EG_Test");
			Run(Begin, Next(1));
			// Next with nothing ticked shows BlockNext and stays on question 1.
			Assert.Contains("text TestGUI/BlockNext/Text", Screen);
			Assert.Contains("Question_1/Base/Title", Screen);
			Run(Tick(1, 1));
			Assert.Contains("Answer_B: Toggle_Active", Screen);
			Assert.DoesNotContain("BlockNext", Screen);
			// Ticking the same option again clears it, so Next is blocked once more.
			Run(Tick(1, 1), Next(1));
			Assert.Contains("Answer_B: Toggle_Deactive", Screen);
			Assert.Contains("BlockNext", Screen);
			Assert.Contains("Question_1/Base/Title", Screen);
		}

		[Fact]
		public void AllPagesGiveResultsAndOneRecordOnTheServer()
		{
			// Saved so the record's per-level scores read 95 for level 2 and -1 for the levels
			// with no stored score.
			PlayerPrefs.SetInt("LV2BestTimeScore", 95);
			PlayerPrefs.Save();
			Start("EG_Test");
			Run(Begin);
			for (int q = 1; q < 12; q++)
				Answer(q, key[q - 1]);
			// Option A alone on page 12, whose key is A and C, makes it the only wrong page. That
			// gives 11 of 12, shown as 91%, with the fraction dropped.
			Answer(12, 0);
			Assert.Contains("text TestGUI/Results/Base/ResultText: 91% correct (11 out of 12)", Screen);
			Assert.Equal(1, PlayerPrefs.GetInt("FirstTestCompleted", 0));
			Run("key Escape", "wait 0.1");
			Assert.Contains("load scene: EG_Menu_Mobile", output);
			JSONObject record = Assert.Single(Records());
			Assert.Equal(SystemInfo.deviceUniqueIdentifier, record["DeviceID"].str);
			Assert.Equal("1.0.1f", record["Version"].str);
			Assert.Matches(@"^\d{4}(-\d\d){5}$", record["StopTime"].str);
			Assert.NotNull(record["StartTime"]);
			Assert.NotNull(record["Timezone"]);
			Assert.NotNull(record["TimeToComplete"]);
			Assert.Equal(new[] { -1f, 95f, -1f, -1f }, new[] { 1, 2, 3, 4 }.Select(l => record["ScoreLv" + l].n));
			// Page 12 has one field per option, 1 where the option was ticked.
			Assert.Equal(new[] { 1f, 0f, 0f, 0f, 0f }, "ABCDE".Select(o => record["Q12" + o].n));
			// key[10] is {2, 3}, so C and D were ticked on page 11.
			Assert.Equal(1, record["Q11D"].n);
			Assert.Equal(11, record["CorrectQuestions"].n);
			Assert.Equal(61, record["TestScore"].n);
			// A record that reached the server leaves no file in the local records folder.
			Assert.Empty(Directory.GetFiles(Path.Combine(data, "Records", "KnowledgeTest")));
		}

		[Fact]
		public void QuittingPartWayScoresOnlyTheAnsweredPagesOnce()
		{
			Start("EG_Test");
			Run(Begin, "key Escape");
			Assert.Contains("Request_Exit/Base/Text", Screen);
			Run("click TestGUI/Request_Exit/Base/ResumeButton ResumeTest");
			Assert.DoesNotContain("Request_Exit", Screen);
			Answer(1, key[0]);
			// Option A is wrong for page 2, so pages 1, 3 and 4 are the only correct ones.
			Answer(2, 0);
			Answer(3, key[2]);
			Answer(4, key[3]);
			// Ticks on page 5 are recorded even though Next was never pressed. The page still does
			// not count as completed or scored.
			Run(Tick(5, 2), Tick(5, 3), "key Escape", Quit, "wait 0.1");
			Assert.Contains("load scene: EG_Menu_Mobile", output);
			JSONObject record = Assert.Single(Records());
			Assert.Equal(4, record["LastCompletedQuestion"].n);
			Assert.Equal(1, record["Q5C"].n);
			Assert.Equal(3, record["CorrectQuestions"].n);
			Assert.Equal(18, record["TestScore"].n);
		}
	}
}
