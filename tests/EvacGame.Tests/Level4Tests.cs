// Level 4 (scene EG04_Survivor): the engine blows, the masks drop, the crash landing, and the way
// out by the left wing, with the level's hazards on the way.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static EvacGameErrorManager;
using static EvacGame.Tests.Level1Tests;
using static Player.Scenes;

namespace EvacGame.Tests
{
	public class Level4Tests : GameTest
	{
		/// <summary>
		/// Mask clicks button 8 and ExitLeft clicks button 1, each passing an index one less than
		/// the button's number.
		/// </summary>
		const string Mask = "click " + Buttons + "8 BehaviorButtonClicked 7", ExitLeft = "click " + Buttons + "1 BehaviorButtonClicked 0";

		/// <summary>
		/// Holds forward for the given seconds, then releases the axis and waits 0.5 s so the user
		/// comes to rest before the next step.
		/// </summary>
		void Walk(double seconds) { Run("axis Vertical 1", "wait " + seconds, "axis Vertical 0", "wait 0.5"); }

		/// <summary>The mask on, belted and braced through the crash, then up and onto the aisle by row 11.</summary>
		void ToTheAisle()
		{
			// Stops at 23.6 s, just after the masks drop at 23 s, so Mask can be clicked; Belt and
			// Brace follow while still seated.
			Until(23.6);
			Run(Mask, "wait 2", Belt, "wait 2", Brace, "wait 2");
			Until(61);
			// At 61 s the crash is over. Brace and Belt are clicked a second time before StandUp,
			// and then a 0.1 s push to the left steps onto the aisle by row 11.
			Run(Brace, "wait 2", Belt, "wait 2", StandUp, "wait 2", "axis Horizontal -1", "wait 0.1", "axis Horizontal 0", "wait 2.4");
		}

		[Fact]
		public void TheEngineBlowsAt20AndTheMasksDropAt23()
		{
			Start("EG04_Survivor");
			OxygenMask mask = Find("Right/A320_Seats_11/MaskD").GetComponent<OxygenMask>();
			// The two checks bracket 20 s: at 19.9 s neither the explosion sound nor the fire is
			// on, and at 20.1 s both are.
			Until(19.9);
			Assert.False(Find("A320/Engine_R/Explosion").GetComponent<AudioSource>().isPlaying || Find("A320/Engine_R/Explosion/Fire").activeSelf);
			Until(20.1);
			Assert.True(Find("A320/Engine_R/Explosion").GetComponent<AudioSource>().isPlaying && Find("A320/Engine_R/Explosion/Fire").activeSelf);
			Until(22);
			Assert.True(Find("A320/BrokenWindow1").GetComponent<MeshRenderer>().enabled);
			// At 22 s the window is already broken, but the mask has not dropped, is not drawn,
			// and no behaviour button is on screen.
			Assert.False(mask.dropped || mask.GetComponent<MeshRenderer>().enabled);
			Assert.DoesNotContain("BehaviorButton", Screen);
			Until(23.6);
			Assert.True(mask.dropped && mask.GetComponent<MeshRenderer>().enabled);
			// After the drop, the mask door's x angle lies between 265 and 280 degrees, and button
			// 8 offers TAKE with the oxygen mask image.
			Assert.InRange(Find("Right/A320_Seats_11/MaskDoor").transform.rotation.eulerAngles.x, 265f, 280f);
			Assert.Contains(Buttons + "8/Text: TAKE", Screen);
			Assert.Contains(Buttons + "8/Image: OxygenMask", Screen);
		}

		[Fact]
		public void NoMaskAt33RewindsTo24AndNoBeltTo40WithTheEngineStillBurning()
		{
			Start("EG04_Survivor");
			// With no mask on by 33 s, one NoOxygenMask error is counted within 0.2 s. After the
			// game over, the clock is back at 24 s, give or take 1.
			Until(33);
			Run("wait 0.2");
			Assert.Equal(1, Fatal(FatalErrorCause.NoOxygenMask));
			Run("wait 6");
			Assert.Contains("GameOverText: When the oxygen mask drops down,\nwear it immediately", Screen);
			Assert.Equal(24, Clock, 1);
			Run("touch began 500 500", "wait 1.5", Mask, "wait 2");
			Assert.NotNull(User.oxygenMask);
			Assert.False(User.oxygenMask.free);
			// Masked but never belted, one NoSeatBelt error comes by 53 s and the clock rewinds to
			// 40 s. The engine fire is still active after this rewind.
			Until(44);
			Run("wait 9");
			Assert.Equal(1, Fatal(FatalErrorCause.NoSeatBelt));
			Assert.Equal(40, Clock, 1);
			Assert.True(Find("A320/Engine_R/Explosion/Fire").activeSelf);
		}

		[Fact]
		public void MaskBeltAndBraceReachTheCrash()
		{
			Start("EG04_Survivor");
			ToTheAisle();
			// After the crash, both animators hold Crashed, the floor path lights are on, the gear
			// is hidden and the explosion sound has stopped.
			Assert.True(Find("A320/Sez_A").GetComponent<Animator>().GetBool("Crashed") && Find("A320/Engine_R").GetComponent<Animator>().GetBool("Crashed"));
			Assert.True(Find("A320_Lights/FloorPathLights").activeSelf);
			Assert.False(Find("A320/Gear").activeSelf);
			Assert.False(Find("A320/Engine_R/Explosion").GetComponent<AudioSource>().isPlaying);
			Assert.Equal(0, EvacGameLogger.loggerInstance.fatalErrors.Sum());
			// Standing up clears the seat and lets the mask go: the user holds no mask and the
			// mask is free again.
			Assert.Null(User.currentSeat);
			Assert.Null(User.oxygenMask);
			Assert.True(Find("Right/A320_Seats_11/MaskD").GetComponent<OxygenMask>().free);
		}

		[Fact]
		public void ForwardPastTheExitsBurnsAndAftTheSmokeKills()
		{
			Start("EG04_Survivor");
			ToTheAisle();
			// Three seconds forward from row 11 takes the user past the exits, which counts one
			// BurstOnAisle.
			Walk(3);
			Assert.Equal(1, Fatal(FatalErrorCause.BurstOnAisle));
			// burnt records the clock at the error. After the respawn at LeftOverwing1's aisle
			// place, the clock reads 1 s earlier, give or take 1.
			double burnt = Clock;
			Run("wait 9");
			Assert.Equal(Find("LeftOverwing1/AislePlace").transform.position, User.transform.position);
			Assert.Equal(burnt - 1, Clock, 1);
			// HorizontalR is held for 2 s before walking 8 s, and that walk gives a
			// LongInsideSmoke error.
			Run("touch began 500 500", "wait 1.5", "axis HorizontalR 1", "wait 2", "axis HorizontalR 0");
			Walk(8);
			Assert.Equal(1, Fatal(FatalErrorCause.LongInsideSmoke));
			Run("wait 4");
			Assert.Equal(Find("AisleRespawnPlace").transform.position, User.transform.position);
			// This error respawns at AisleRespawnPlace with the clock at 65 s, give or take 1, and
			// no plain InsideSmoke error is counted.
			Assert.Equal(65, Clock, 1);
			Assert.Equal(0, Fatal(FatalErrorCause.InsideSmoke));
			// Facing the left side, a step sideways forward into the exits' stretch offers the left exit only.
			Run("wait 6", "touch began 500 500", "wait 1.5", "axis HorizontalR 1", "wait 1", "axis HorizontalR 0");
			// Right after the 1 s turn no exit button is shown; only the sideways step that
			// follows brings EXIT LEFT.
			Assert.DoesNotContain("EXIT", Screen);
			Run("axis Horizontal 1", "wait 1", "axis Horizontal 0", "wait 0.5");
			Assert.Contains(Buttons + "1/Text: EXIT LEFT", Screen);
			Assert.DoesNotContain("EXIT RIGHT", Screen);
		}

		[Fact]
		public void OutByTheLeftWingToTheDebriefingLevel5AndTheSecondTest()
		{
			Start("EG_Menu_Mobile");
			// Both first-test flags are saved before level 4 starts. Because of them, Escape after
			// the debriefing loads EG_Test with the request for the second test.
			PlayerPrefs.SetInt("FirstTestProposed", 1);
			PlayerPrefs.SetInt("FirstTestCompleted", 1);
			PlayerPrefs.Save();
			StartLevel(4);
			Assert.Contains("load scene: EG04_Survivor", output);
			ToTheAisle();
			Run(ExitLeft, "wait 5");
			Assert.Equal("LeftOverwing2", User.chosenExit);
			Walk(0.5);
			// This clicks button 7 with index 6, the same Jump click the other levels keep as a
			// constant.
			Run("click " + Buttons + "7 BehaviorButtonClicked 6", "wait 3");
			// The slide end is matched within 0.01 rather than exactly.
			Assert.True(Vector3.Distance(Find("LeftOverwing2/Slide/SlideEnd").transform.position, User.transform.position) < 0.01f);
			Walk(7);
			Assert.Equal(0, EvacGameLogger.loggerInstance.fatalErrors.Sum());
			Assert.Contains("load scene: EG_Debriefing_Mobile", output);
			// Finishing level 4 stores a best wings score under LV4BestScoreWings.
			Assert.NotEmpty(PlayerPrefs.GetString("LV4BestScoreWings", ""));
			Run("key Escape", "wait 2");
			Assert.Equal("load scene: EG_Test", output.Last());
			Assert.Contains("Request_Second/Base/Text", Screen);
			Run("key Escape", "click TestGUI/Request_Exit/Base/QuitButton QuitTest", "wait 0.1");
			// Quitting the test leaves exactly one record file under Records/KnowledgeTest,
			// because Single throws on none or several. Its JSON holds PrePost set to 1.
			Assert.Contains("\"PrePost\":1", File.ReadAllText(Directory.GetFiles(Path.Combine(data, "Records", "KnowledgeTest")).Single()));
		}

		[Fact]
		public void TheExitsOfferedFollowTheFacingAndOpeningRightOverwing2BurnsWithTheControlsOff()
		{
			Start("EG04_Survivor");
			ToTheAisle();
			// Facing forward, both exits are offered. After Turn(1, -1) only the left one is
			// offered, and after Turn(2) only the right one.
			Assert.Contains(Buttons + "1/Text: EXIT LEFT", Screen);
			Assert.Contains(Buttons + "4/Text: EXIT RIGHT", Screen);
			Turn(1, -1);
			Assert.Contains(Buttons + "1/Text: EXIT LEFT", Screen);
			Assert.DoesNotContain("EXIT RIGHT", Screen);
			Turn(2);
			Assert.Contains(Buttons + "4/Text: EXIT RIGHT", Screen);
			Assert.DoesNotContain("EXIT LEFT", Screen);
			// opened is the clock just before RightOverwing2 is opened. After the respawn the
			// clock is about 1 s earlier, give or take 0.2.
			double opened = Clock;
			Run("click " + Buttons + "4 BehaviorButtonClicked 3", "wait 0.5");
			Assert.Equal(1, Fatal(FatalErrorCause.FireDoor));
			Run("wait 3");
			// For a few seconds after the FireDoor error, neither the behaviour buttons nor the
			// pause button are shown, so the user has no control.
			Assert.DoesNotContain("BehaviorButton", Screen);
			Assert.DoesNotContain("PauseButton", Screen);
			Run("wait 5");
			Assert.Equal(Find("RightOverwing2/AislePlace").transform.position, User.transform.position);
			Assert.Null(User.currentSeat);
			Assert.False(Find("RightOverwing2").GetComponent<Door>().open);
			Assert.Equal(opened - 1, Clock, 0.2);
			// A touch after the game over brings back the behaviour buttons and the pause button.
			Run("wait 1", "touch began 500 500", "wait 1.5");
			Assert.Contains("BehaviorButton", Screen);
			Assert.Contains("image Canvas/PauseButton: Pause", Screen);
		}
	}
}
