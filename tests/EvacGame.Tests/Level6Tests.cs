// Level 6 (scene EG06_CabinSmoke) from the menu: the masks and the landing in the fumes, then aft
// through them to an overwing exit and off the wing, and the level's rewinds.
using System.Linq;
using UnityEngine;
using Xunit;
using static EvacGameErrorManager;
using static EvacGame.Tests.Level1Tests;
using static Player.Scenes;

namespace EvacGame.Tests
{
	public class Level6Tests : GameTest
	{
		/// <summary>
		/// Each button number is one above the behaviour index its click passes: button 8 sends 7,
		/// and button 9 sends 8.
		/// </summary>
		const string Mask = "click " + Buttons + "8 BehaviorButtonClicked 7", Bend = "click " + Buttons + "9 BehaviorButtonClicked 8";
		const string ExitLeft = "click " + Buttons + "1 BehaviorButtonClicked 0", Jump = "click " + Buttons + "7 BehaviorButtonClicked 6";

		/// <summary>
		/// This is where the user stands after leaving by the left overwing exit, and where a fall
		/// off the wing puts them back.
		/// </summary>
		static Vector3 OutsideLeftExit { get { return Find("LeftOverwing1/OutsideRespawnPlace").transform.position; } }

		/// <summary>From the menu to the masks' drop at 25.5 s, the mask put on unless told not to.</summary>
		void ToTheMasks(bool mask = true)
		{
			// StartLevel marks levels 1 to 5 Gold first, so the level 6 card is unlocked before it
			// is tapped.
			StartLevel(6);
			Assert.Contains("load scene: EG06_CabinSmoke", output);
			// Until steps the frame loop in 0.1 s waits until the level clock reaches 25.5 s,
			// giving up after 3000 steps; by then the mask button must show.
			Until(25.5);
			Assert.Contains(Buttons + "8/Image: OxygenMask", Screen);
			if (mask)
				Run(Mask, "wait 2");
		}

		/// <summary>Belted through the landing; at the impact up, to 4B once the nearby passenger has
		/// left it, into the aisle, bent down and aft through the fumes to the wing exits, out by the left.</summary>
		void OutOnTheWing()
		{
			ToTheMasks();
			Run(Belt, "wait 2");
			Until(66);
			// At 66 s the camera shakes at intensity 0.1, which is the landing.
			Assert.Equal(0.1f, ShakeCamera.instance.Intensity);
			Until(76);
			Assert.True(Find("ERJ145_Lights/FloorPathLights").activeSelf);
			// The second Belt click unbuckles, because the belt was fastened at the start of this
			// method.
			Run(Belt, "wait 2", StandUp, "wait 4", "axis Horizontal -1", "wait 0.5", "axis Horizontal 0", "wait 2");
			Run("axis Horizontal -1", "wait 0.1", "axis Horizontal 0", "wait 3");
			// The two left steps must end exactly on the aisle line x = -0.25, checked to three
			// decimals, with the mask already off.
			Assert.Equal(-0.25f, User.transform.position.x, 3);
			Assert.Null(User.oxygenMask);
			// Bent, the user swipes right for 2 s to face aft, then holds the stick forward until
			// z drops to 2.1 or 100 steps (10 s) pass.
			Run(Bend, "wait 1.5", "axis HorizontalR 1", "wait 2", "axis HorizontalR 0", "axis Vertical 1");
			for (int i = 0; i < 100 && User.transform.position.z > 2.1f; i++)
				Run("wait 0.1");
			Assert.True(Find("PassengerActivation1Collider").GetComponent<CallToHeadCollider>().wasTriggeredByUser && Find("PassengerActivation2Collider").GetComponent<CallToHeadCollider>().wasTriggeredByUser);
			Assert.True(Find("PreWingDoorCollider").activeSelf);
			Run("axis Vertical 0", "wait 0.2", ExitLeft, "wait 5");
			Assert.Equal("LeftOverwing1", User.chosenExit);
			Assert.Equal(OutsideLeftExit, User.transform.position);
		}

		[Fact]
		public void MaskedBeltedAndBentDownTheUserJumpsOffTheWingToTheDebriefingAndLevel7()
		{
			OutOnTheWing();
			// The cabin smoke near the wing must already be fading in by the time the user reaches
			// the exit.
			Assert.True(Find("CabinSmoke5").GetComponent<Smoke>().slowActivation > 0f);
			Assert.Equal(0, EvacGameLogger.loggerInstance.fatalErrors.Sum());
			// A 1 s left swipe and half a second forward bring the user to the edge, where button
			// 7 reads JUMP.
			Run("axis HorizontalR -1", "wait 1", "axis HorizontalR 0", "axis Vertical 1", "wait 0.5", "axis Vertical 0", "wait 0.2");
			Assert.Contains(Buttons + "7/Text: JUMP", Screen);
			Run(Jump, "wait 2");
			Assert.Equal(Find("LeftOverwing1/JumpPlace/Landing").transform.position, User.transform.position);
			Run("axis Vertical 1", "wait 3", "axis Vertical 0", "wait 2");
			Assert.Equal(0, EvacGameLogger.loggerInstance.fatalErrors.Sum());
			// The debriefing load must be the last output line, so nothing else has run after it.
			Assert.Equal("load scene: EG_Debriefing_Mobile", output.Last());
		}

		[Fact]
		public void NoMaskBy33SuffocatesAndRewindsTo23()
		{
			ToTheMasks(false);
			Until(33);
			Run("wait 0.2");
			Assert.Equal(1, Fatal(FatalErrorCause.NoOxygenMask));
			Run("wait 6");
			Assert.Contains("GameOverText: When the oxygen mask drops down,\nwear it immediately", Screen);
			// The clock check uses one decimal place: after the 33 s death, the game rewinds to
			// about 23 s.
			Assert.Equal(23, Clock, 1);
			Run("touch began 500 500", "wait 1.5", Mask, "wait 2");
			Until(40);
			Assert.NotNull(User.oxygenMask);
			// Wearing the mask after the rewind prevents a second NoOxygenMask, so the count stays
			// at 1 through 40 s.
			Assert.Equal(1, Fatal(FatalErrorCause.NoOxygenMask));
		}

		[Fact]
		public void NoBeltAtTheLandingRewindsTo39()
		{
			ToTheMasks();
			Until(65);
			Run("wait 0.2");
			Assert.Equal(1, Fatal(FatalErrorCause.NoSeatBeltLanding));
			Run("wait 9");
			Assert.Contains("GameOverText: During the landing,\nkeep your seat belts fastened", Screen);
			Assert.Equal(39, Clock, 1);
			Run("touch began 500 500", "wait 1.5", Belt, "wait 2");
			Until(76);
			// With the belt fastened after the rewind to 39 s, the landing adds no fatal error, so
			// the total stays at 1.
			Assert.Equal(1, EvacGameLogger.loggerInstance.fatalErrors.Sum());
		}

		[Fact]
		public void OutwardOffTheWingFallsAndComesBackAtTheExit()
		{
			OutOnTheWing();
			// One second forward from the exit point walks outward off the wing, away from the
			// jump area.
			Run("axis Vertical 1", "wait 1", "axis Vertical 0");
			Assert.Equal(1, Fatal(FatalErrorCause.FallFromWingsWrongPlace));
			Run("wait 6");
			Assert.Contains("GameOverText: Leave the wings\njumping from the designated areas,\nfar from the engines", Screen);
			Assert.Equal(OutsideLeftExit, User.transform.position);
			Assert.Equal(1, EvacGameLogger.loggerInstance.fatalErrors.Sum());
		}
	}
}
