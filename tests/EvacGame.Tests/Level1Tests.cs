// Level 1 (scene EG01_Overrun_777) from the seat to the impact, started from the menu.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static EvacGameErrorManager;
using static Player.Scenes;

namespace EvacGame.Tests
{
	/// <summary>
	/// Starts level 1 from the menu and drives it with button clicks, keys, touches and timed
	/// waits. It also holds helpers that the other level tests import statically. Belt, Brace and
	/// StandUp are click commands on the behaviour panel. Clock is the simulated time elapsed since
	/// the level began. Fatal and NonFatal read the logger's error arrays, indexed by cause. The
	/// tests cover the way to the impact, the game-over and rewind when the belt or the brace is
	/// missing, and the call and burning that follow staying seated.
	/// </summary>
	public class Level1Tests : GameTest
	{
		/// <summary>
		/// A button number is appended to this path. In each command the last argument is one less
		/// than that number.
		/// </summary>
		internal const string Buttons = "Canvas/BehaviorPanel/PanelWithBehaviorButtons/BehaviorButton";
		/// <summary>The belt button (fasten or release), the brace button (brace or rise) and stand up.</summary>
		internal const string Belt = "click " + Buttons + "3 BehaviorButtonClicked 2", Brace = "click " + Buttons + "4 BehaviorButtonClicked 3", StandUp = "click " + Buttons + "2 BehaviorButtonClicked 1";

		/// <summary>Seconds of the level's clock.</summary>
		internal static double Clock
		{
			// This is simulation time, so it jumps back when a game-over rewinds the level.
			get { SimulationManager sm = SimulationManager.simulationManagerInstance; return (sm.currentTime - sm.initialTime).TotalSeconds; }
		}

		/// <summary>
		/// The enum value is used as the array index, and the current logger instance is read on
		/// every call.
		/// </summary>
		internal static int Fatal(FatalErrorCause cause) { return EvacGameLogger.loggerInstance.fatalErrors[(int)cause]; }
		internal static int NonFatal(NonFatalErrorCause cause) { return EvacGameLogger.loggerInstance.nonFatalErrors[(int)cause]; }

		void StartLevel1(string language = "", int subtitles = 0)
		{
			StartLevel(1, language, subtitles);
			// Checks that the level start from the menu loaded the level's scene.
			Assert.Contains("load scene: EG01_Overrun_777", output);
		}

		/// <summary>Belt fastened and brace taken at 20 s, then on to the impact.</summary>
		void ToTheImpact()
		{
			// The behaviour buttons appear only between 19.5 and 20.5 s, so clicking earlier would
			// find nothing.
			Until(20.5);
			Run(Belt, "wait 2", Brace, "wait 2");
			Until(104);
		}

		[Fact]
		public void BeltAndBraceReachTheImpactThenTheUserStepsOntoTheAisle()
		{
			StartLevel1();
			// The fade starts fully opaque and is clear by 19.5 s.
			Assert.Equal(1f, Find("Fade").GetComponent<Image>().color.a);
			Until(19.5);
			Assert.Equal(0f, Find("Fade").GetComponent<Image>().color.a);
			Assert.DoesNotContain("BehaviorButton", Screen);
			Until(20.5);
			foreach (string shown in new[] { "3/Text: FASTEN", "3/Image: SeatBeltFasten", "4/Text: BRACE", "4/Image: SeatBrace" })
				Assert.Contains(Buttons + shown, Screen);

			Run(Belt, "wait 2", Brace, "wait 2");
			Until(100);
			// The camera shakes on the approach, and the shaking stops by the impact at 104 s.
			Assert.Equal(0.7f, ShakeCamera.instance.Intensity);
			Assert.False(Find("B777/AfterImpact_Engine_L").activeSelf);
			Assert.False(Find("B777_Lights/FloorPathLights").activeSelf);
			Until(104);
			Assert.True(Find("B777/AfterImpact_Engine_L").activeSelf && Find("B777/AfterImpact_Engine_R").activeSelf);
			Assert.False(Find("B777/Engine_L").activeSelf || Find("B777/NoseGear").activeSelf);
			Assert.True(Find("B777_Lights/FloorPathLights").activeSelf);
			Assert.Equal(0f, ShakeCamera.instance.Intensity);
			Assert.Equal(0, EvacGameLogger.loggerInstance.fatalErrors.Sum());
			Person nearby = GameObject.Find("Passenger nearby").GetComponent<Person>();
			Assert.Equal("Idle", nearby.currentLeafBehavior.Name);
			Assert.Contains(Buttons + "2/Text: STAND", Screen);
			// Brace now lifts the user out of the brace position.
			Run(Brace, "wait 2");

			Run(Belt, "wait 2", StandUp, "wait 2", "axis Horizontal 1", "wait 0.1", "axis Horizontal 0", "wait 2.4");
			UserPassenger user = User;
			Assert.False(user.isSeated);
			Assert.Null(user.currentSeat);
			Assert.Contains(user.currentAisles, aisle => aisle.aisleName == Aisle.AisleName.From3To4R);
			Assert.Equal("ExitPlane", nearby.mainBehavior.behaviorName);
			Assert.Equal("ExitPlane", GameObject.Find("Passenger 4To3 1").GetComponent<Person>().mainBehavior.behaviorName);

			// The first Escape pauses by setting timeScale to 0, the second resumes, and the third
			// opens the pause menu again for ReturnToMenu.
			Run("key Escape");
			Assert.Equal(0f, Time.timeScale);
			Assert.Contains("PauseMenu/Panel/MenuButton/Text: MENU", Screen);
			Run("key Escape");
			Assert.Equal(1f, Time.timeScale);
			Run("key Escape", "click Canvas/PauseMenu/Panel/MenuButton ReturnToMenu", "wait 2");
			// Single requires exactly one log file written by the return to the menu.
			string record = File.ReadAllText(Directory.GetFiles(Path.Combine(data, "Records", "EvacGameLog")).Single());
			Assert.Contains("\"completed\":0", record);
			// The regex requires StandUp to be logged before StepOnAisle.
			Assert.Matches("StandUp.*StepOnAisle", record);
			Assert.Contains("load scene: EG_Menu_Mobile", output);
			Assert.Contains("Level_01/Base/Unlocked/Label_Description1: LEVEL 1", Screen);
		}

		[Fact]
		public void NoBeltAndNoBraceKillAndRewind()
		{
			StartLevel1();
			Until(45);
			Run("wait 9");
			Assert.Contains("GameOverText: In case of aircraft instability or turbulence,\nfasten your seat belts", Screen);
			Assert.Contains("MessageTextPanel/Image: SeatBeltFasten", Screen);
			Assert.Contains("MessageTextPanel/TouchToContinue", Screen);
			Assert.DoesNotContain("BehaviorButton", Screen);
			// Equal with precision 1 rounds both values to one decimal place. The game-over at 54
			// s with no belt sets the clock back to about 34 s.
			Assert.Equal(34, Clock, 1);
			// The touch dismisses the message and play resumes from the rewind point.
			Run("touch began 500 500", "wait 1.5");
			Assert.Contains(Buttons + "3/Text: FASTEN", Screen);
			Assert.DoesNotContain("GameOverText", Screen);

			Run(Belt, "wait 2");
			Until(92);
			// With the brace missing at 101 s, the game-over rewinds the clock to about 78 s.
			Run("wait 9");
			Assert.Contains("GameOverText: During an emergency landing", Screen);
			Assert.Contains("MessageTextPanel/Image: SeatBrace", Screen);
			Assert.Equal(78, Clock, 1);
			Assert.Equal(1, Fatal(FatalErrorCause.NoSeatBelt));
			Assert.Equal(1, Fatal(FatalErrorCause.NoBrace));
		}

		[Theory]
		[InlineData("English", 1, "Don't stop! Go to the closest usable exit!")]
		[InlineData("Italiano", 1, "Non fermarti! Vai verso l'uscita utilizzabile più vicina!")]
		[InlineData("English", 0, "")]
		public void SittingOnAfterTheImpactGetsTheCallThenBurns(string language, int subtitles, string subtitle)
		{
			StartLevel1(language, subtitles);
			ToTheImpact();
			Until(108);
			// At 122.5 s the call has not started. One more second later it is playing, and the
			// wasted time on the seat has been counted.
			Run("wait 14.5");
			AudioSource call = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
			Assert.False(call.isPlaying);
			Run("wait 1");
			Assert.True(call.isPlaying);
			Assert.Equal("GPStop", call.clip.name);
			// The subtitle follows the chosen language and is empty when subtitles are 0.
			Assert.Equal(subtitle, Find("Canvas/SubtitleText").GetComponent<Text>().text);
			Assert.Equal(1, NonFatal(NonFatalErrorCause.WastedTimeOnSeat));
			Assert.Equal(0, Fatal(FatalErrorCause.BurstOnSeats));
			// Ten more seconds on the seat add the burning error, and 8 more bring the GoExit
			// message.
			Run("wait 10");
			Assert.Equal(1, Fatal(FatalErrorCause.BurstOnSeats));
			Run("wait 8");
			Assert.Contains("MessageTextPanel/Image: GoExit", Screen);
		}
	}
}
