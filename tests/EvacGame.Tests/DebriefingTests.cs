// The end of a level and the debriefing (scene EG_Debriefing_Mobile): the error and score pages,
// the achievement and time score reports, the best result the menu shows, replay and the way back.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static EvacGameErrorManager;
using static EvacGame.Tests.Level1Tests;
using static Player.Scenes;

namespace EvacGame.Tests
{
	/// <summary>
	/// Plays a level to the end through the test player and checks what the debriefing scene and
	/// then the menu show. Complete sets the user's completion flag and waits out the fade, so the
	/// debriefing load must be the last output line. Text reads a UI label, and Reports counts
	/// report lines in the shared output log. The first test makes two mistakes, so the error page
	/// appears before the score page. The second test stores an older best result in PlayerPrefs,
	/// then replays to check that only a better time replaces it.
	/// </summary>
	public class DebriefingTests : GameTest
	{
		/// <summary>
		/// Both prefixes end in a slash, so a child path can be appended directly.
		/// </summary>
		const string Errors = "Debriefing/ErrorDebriefing/Base/", Score = "Debriefing/ScoreDebriefing/Base/";

		static string Text(string path) { return Find(path).GetComponent<Text>().text; }

		/// <summary>The user reaches a safe area; the debriefing follows the fade.</summary>
		void Complete()
		{
			User.scenarioCompleted = true;
			Run("wait 1.5");
			// Because this checks output.Last(), nothing may be written to the output after the
			// scene load within this wait.
			Assert.Equal("load scene: EG_Debriefing_Mobile", output.Last());
		}

		/// <summary>
		/// This counts the lines rather than just finding one, so a report sent again after a
		/// replay shows up as a higher number.
		/// </summary>
		int Reports(string kind) { return output.Count(line => line.StartsWith("report " + kind)); }

		[Fact]
		public void MistakesShowTheErrorPageThenTheScoreAndTheMenuKeepsTheBest()
		{
			StartLevel(1);
			Until(45);
			// The belt is clicked only after the game-over at 54 s has been dismissed, so the
			// missing belt stays as an error. The wait after 108 then leaves the user seated past
			// the call, which counts as wasted time.
			Run("wait 9", "touch began 500 500", "wait 1.5", Belt, "wait 2", Brace, "wait 2");
			Until(108);
			Run("wait 16");
			Assert.Equal(1, NonFatal(NonFatalErrorCause.WastedTimeOnSeat));
			Complete();
			EvacGameLogger logger = EvacGameLogger.loggerInstance;
			int play = (int)logger.playSeconds;
			Assert.InRange(play, 125, 145);
			// The time score is the play time plus the penalty seconds on the error page, 15 for
			// the belt and 5 for the wasted time. For example, 130 s of play gives 150.
			Assert.Equal(play + 20, logger.timeScore);

			Assert.Equal("Seat belts not fastened\nWasted time on seat\n", Text(Errors + "Scroll/Viewport/Content/ErrorDescriptionText"));
			Assert.Equal("x1\nx1\n", Text(Errors + "Scroll/Viewport/Content/ErrorMultiplierText"));
			Assert.Equal("+15\n+5\n", Text(Errors + "Scroll/Viewport/Content/ErrorPenaltyText"));
			// The label shows minutes, then seconds padded to two digits: 130 s shows as "2m 10s".
			Assert.Equal(play / 60 + "m " + (play % 60).ToString("00") + "s", Text(Errors + "EvacuationTime"));
			Assert.Equal("0m 20s", Text(Errors + "PenaltyTime"));
			Assert.DoesNotContain("ScoreDebriefing", Screen);

			// The forward button hides the error page. After the wait the score page shows the
			// badge and the time with its penalty.
			Run("click " + Errors + "ForwardButton ForwardPressed", "wait 3.5");
			Assert.DoesNotContain("ErrorDebriefing", Screen);
			Assert.Equal("Silver", logger.currentBadge);
			Assert.Contains(Score + "Trophy: SilverMedal", Screen);
			Assert.DoesNotContain("TrophyLabelNone", Screen);
			string time = logger.timeScore / 60 + "m " + (logger.timeScore % 60).ToString("00") + "s";
			Assert.Equal(time, Text(Score + "TimeScore"));
			Assert.True(Find("Debriefing").GetComponent<AudioSource>().isPlaying);

			// Escape on the score page sends the reports and loads the menu.
			Run("key Escape", "wait 2");
			// Exactly two report lines appear, progress first and then score; nothing else from
			// the run is reported.
			Assert.Equal(new[] { "report progress: LV1Completed 100", "report score: LV1TimeScore " + logger.timeScore },
				output.Where(line => line.StartsWith("report")));
			Assert.Contains("load scene: EG_Menu_Mobile", output);
			// The menu shows this run's time and badge on level 1, unlocks level 2 and leaves
			// level 3 locked.
			Assert.Contains("Level_01/Base/Unlocked/Label_Score: " + time, Screen);
			Assert.Contains("Level_01/Base/Unlocked/Badge: SilverMedal", Screen);
			Assert.Contains("Level_02/Base/Unlocked/Label_Description1: LEVEL 2", Screen);
			Assert.Contains("Level_03/Base/Locked/Text: LOCKED", Screen);
		}

		[Fact]
		public void ReplayStartsTheLevelWithANewLoggerAndKeepsTheBetterTimeThenEscapeGoesToTheMenu()
		{
			Start("EG01_Overrun_777");
			PlayerPrefs.SetString("LV1BestScoreWings", "Bronze");
			PlayerPrefs.SetInt("LV1BestTimeScore", 200);
			Run("wait 1");
			// A run with no errors and about a second of play earns Gold and a time under 200.
			// Both beat the stored values, so both preferences are overwritten.
			Complete();
			EvacGameLogger first = EvacGameLogger.loggerInstance;
			Assert.Equal("Gold", first.currentBadge);
			Assert.Equal("Gold", PlayerPrefs.GetString("LV1BestScoreWings"));
			Assert.Equal(first.timeScore, PlayerPrefs.GetInt("LV1BestTimeScore", 0));
			Assert.DoesNotContain("ErrorDebriefing", Screen);
			Assert.Contains(Score + "Trophy: GoldMedal", Screen);

			Run("click " + Score + "ReplayButton Replay", "wait 1");
			Assert.Equal("load scene: EG01_Overrun_777", output.Last());
			// UnityEngine.Object converts to false once destroyed, so the first logger must have
			// gone with the scene reload.
			Assert.False(first);
			Assert.False(EvacGameLogger.loggerInstance.isCompleted);
			Assert.InRange(EvacGameLogger.loggerInstance.playSeconds, 0f, 1f);
			// Leaving by replay sends the first run's progress report exactly once.
			Assert.Equal(1, Reports("progress"));

			Run("wait 3");
			Complete();
			// The second run waits longer (wait 3 against wait 1), so its time is no better, and
			// the stored best stays the first run's.
			Assert.Equal(first.timeScore, PlayerPrefs.GetInt("LV1BestTimeScore", 0));
			Run("key Escape", "wait 1.5");
			Assert.Equal("load scene: EG_Menu_Mobile", output.Last());
			// Each completed run reports its own score, even when it is not the best.
			Assert.Equal(2, Reports("score"));
		}
	}
}
