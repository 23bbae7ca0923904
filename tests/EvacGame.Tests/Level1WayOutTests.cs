// Level 1 (scene EG01_Overrun_777) from the impact to the way out: the bag, the aisle, door 3 onto
// the wing, the slide and the safe area, and the level's hazards on the way.
using System.Linq;
using UnityEngine;
using Xunit;
using static EvacGameErrorManager;
using static EvacGame.Tests.Level1Tests;
using static Player.Scenes;

namespace EvacGame.Tests
{
	public class Level1WayOutTests : GameTest
	{
		/// <summary>The luggage button (take or drop), the jump and bend (or rise).</summary>
		const string Luggage = "click " + Buttons + "6 BehaviorButtonClicked 5", Jump = "click " + Buttons + "7 BehaviorButtonClicked 6", Bend = "click " + Buttons + "9 BehaviorButtonClicked 8";

		static Vector3 At { get { return User.transform.position; } }

		/// <summary>Belted and braced through the impact, then up and onto the right aisle by row 19, facing the front.</summary>
		void ToTheAisle()
		{
			Start("EG01_Overrun_777");
			Until(20.5);
			Run(Belt, "wait 2", Brace, "wait 2");
			Until(104);
			Run(Brace, "wait 2", Belt, "wait 2", StandUp, "wait 2", "axis Horizontal 1", "wait 0.1", "axis Horizontal 0", "wait 2.4");
		}

		/// <summary>Bent down up the aisle to door 3, a right turn to face 3R, and the stick out onto the wing.</summary>
		void OutByDoor3R()
		{
			Run(Bend, "wait 1.5");
			Walk(3);
			Turn(1);
			Walk(0);
			Run("wait 4.5");
		}

		[Fact]
		public void FromTheImpactTheBagLeftDoor3TheWingAndTheSlideLeadToTheSafeArea()
		{
			ToTheAisle();
			Run(Luggage, "wait 2");
			Assert.True(User.hasLuggage && User.transform.Find("Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/LuggageHorizontal").gameObject.activeSelf);
			Assert.False(Find("OverHeadBin_RC 19/LuggageOnShelf").activeSelf);
			Assert.Equal("GP7", Voice("2DSoundEvent").clip.name);
			Run(Luggage, "wait 2");
			Assert.False(User.hasLuggage);
			Assert.DoesNotContain(User.avaiableBehaviors, b => b.Name.Contains("Luggage"));

			OutByDoor3R();
			Assert.True(Find("3R").GetComponent<Door>().open);
			Assert.Equal("3R", User.chosenExit);
			Assert.Equal(Place("3R/OutsideRespawnPlace"), At);
			Turn(1);
			Walk(1);
			Assert.Contains(Buttons + "7/Text: JUMP", Screen);
			Run(Jump, "wait 3");
			Assert.Equal(Place("3R/Slide/SlideEnd"), At);
			Assert.False(User.scenarioCompleted);
			Walk(4);
			Assert.True(User.scenarioCompleted);
			Assert.DoesNotContain("BehaviorButton", Screen);
			Assert.Equal(0, EvacGameLogger.loggerInstance.fatalErrors.Sum());
			Run("wait 2");
			Assert.Contains("load scene: EG_Debriefing_Mobile", output);
		}

		[Fact]
		public void Door4CallsTheUserBackAndItsSmokeKillsTheUpright()
		{
			ToTheAisle();
			Turn(2);
			Walk(2.5);
			Assert.Contains(User.currentAisles, a => a.aisleName == Aisle.AisleName.Doors4);
			Assert.True(Voice("Flight Assistant 4R").isPlaying);
			Assert.Equal("FA10", Voice("Flight Assistant 4R").clip.name);
			Assert.DoesNotContain(User.avaiableBehaviors, b => b.Name.Contains("Exit"));
			Run("wait 7.5");
			Assert.Equal(1, Fatal(FatalErrorCause.InsideSmoke));
			Run("wait 6");
			Assert.Contains("GameOverText: Bend over and protect\nnose and mouth from smoke", Screen);
			Run("touch began 500 500", "wait 1.5");
			Turn(2);
			Walk(2);
			Assert.False(Voice("Flight Assistant 4R").isPlaying);
		}

		[Fact]
		public void KeepingTheBagOrStandingStillOnTheAisleBurnsTheUser()
		{
			ToTheAisle();
			Run(Luggage, "wait 9.5");
			Assert.Equal(1, Fatal(FatalErrorCause.KeepLuggage));
			Run("wait 2");
			Assert.Equal(Place("AisleRespawnPlace"), At);
			Assert.True(Find("OverHeadBin_RC 19/LuggageOnShelf").activeSelf);
			Assert.False(User.hasLuggage);
			Run("wait 1", "touch began 500 500", "wait 1.5");
			Assert.Contains(Buttons + "6/Text: TAKE", Screen);
			Run("wait 10.5");
			Assert.Equal("GPStop", Voice("2DSoundEvent").clip.name);
			Assert.Equal(1, NonFatal(NonFatalErrorCause.WastedTimeOnAisle));
			Run("wait 16");
			Assert.Equal(1, Fatal(FatalErrorCause.BurstOnAisle));
			Assert.Equal(104, Clock, 1);
		}

		/// <summary>Once door 3 is reached, the rewind of a BurstOnAisle outside it is to no earlier than 15:31:28 (158 s).</summary>
		[Fact]
		public void LingeringPastDoor3BurnsAndTheClockGoesToNoEarlierThanItsTime()
		{
			ToTheAisle();
			Walk(3);
			Assert.True(Find("Door3To2RCollider").GetComponent<RedirectCollider>().userIsIn);
			Assert.Equal("FA11", Voice("Flight Assistant 3R").clip.name);
			Run("wait 5.5");
			Assert.Equal(1, Fatal(FatalErrorCause.BurstOnAisle));
			Run("wait 6");
			Assert.Equal(158, Clock, 1);
		}

		[Fact]
		public void OnTheWingTheEdgeAndIdlingKillTheUserWhoComesBackAtTheExit()
		{
			ToTheAisle();
			OutByDoor3R();
			Walk(2.5);
			Assert.Equal(1, Fatal(FatalErrorCause.FallFromWings));
			Run("wait 4");
			Assert.Equal(Place("3R/OutsideRespawnPlace"), At);
			Assert.Contains("GameOverText: Leave the wings\nusing the wing slides", Screen);
			Run("touch began 500 500", "wait 44");
			Assert.Equal(1, Fatal(FatalErrorCause.HurtInUnsafeArea));
			Assert.Equal(0, Fatal(FatalErrorCause.BurstOnAisle) + Fatal(FatalErrorCause.InsideSmoke));
		}
	}
}
