// Level 2 (scene EG02_UnplannedDitching_A320) from the menu: the seat until the ditching, the life
// vest, door 1L and its raft, the debriefing after, and the level's water hazards on the way.
using System.Linq;
using UnityEngine;
using Schemas;
using Xunit;
using static EvacGameErrorManager;
using static EvacGame.Tests.Level1Tests;
using static Player.Scenes;

namespace EvacGame.Tests
{
	/// <summary>
	/// Plays level 2 to its water, door and raft outcomes, using level 1's belt, brace and stand
	/// commands plus this level's raft, door and vest buttons. ToTheWater stops at the moment of
	/// standing, with or without the vest taken, and ToTheAisle walks from the seat row to the
	/// aisle. The tests check which voice clips, error counts, game-over texts and respawn places
	/// follow each route. One full run goes on through the debriefing and its rating panel to the
	/// menu.
	/// </summary>
	public class Level2Tests : GameTest
	{
		/// <summary>The raft seat, the door (open or go out), the vest (take or inflate).</summary>
		const string Raft = "click " + Buttons + "5 BehaviorButtonClicked 4", Door = "click " + Buttons + "7 BehaviorButtonClicked 6", Vest = "click " + Buttons + "8 BehaviorButtonClicked 7";
		const string Score = "Debriefing/ScoreDebriefing/Base/";

		/// <summary>Belted and braced by 21 s through the ditching at 73 s, then out of the brace and
		/// the belt, the vest taken or not, and up.</summary>
		void ToTheWater(bool vest)
		{
			StartLevel(2);
			Until(20.5);
			Run(Belt, "wait 2", Brace, "wait 2");
			// The ditching is at 73 s, so at 74 s the brace and belt can be released.
			Until(74);
			Run(Brace, "wait 2", Belt, "wait 2");
			if (vest)
				Run(Vest, "wait 2");
			Run(StandUp, "wait 2");
		}

		/// <summary>From 22F along the row to the aisle, facing the front.</summary>
		void ToTheAisle() { Run("axis Horizontal -1", "wait 2.8", "axis Horizontal 0", "wait 1.9"); }

		[Fact]
		public void TheVestTheCrewDoor1LAndItsRaftLeadToTheDebriefingTheRatingAndLevel3()
		{
			ToTheWater(true);
			// The vest is the user's child object named by TakeAndWearLifeVestBehavior.lifeVest.
			Assert.True(User.hasLifeVest && User.transform.Find(TakeAndWearLifeVestBehavior.lifeVest).gameObject.activeSelf);
			ToTheAisle();
			Walk(6);
			// The crew member's voice clip changes from FA13 to FA14 as the user reaches the door
			// 1 aisle.
			Assert.Equal("FA13", Voice("Flight Assistant 1").clip.name);
			Walk(5);
			Assert.Contains(User.currentAisles, a => a.aisleName == Aisle.AisleName.Doors1);
			Assert.Equal("FA14", Voice("Flight Assistant 1").clip.name);
			Turn(1, -1);
			Walk(2);
			Assert.Contains(Buttons + "7/Text: OPEN", Screen);
			// The 3.5 s wait lets the slide deploy with its raft barriers.
			Run(Door, "wait 3.5");
			Assert.True(Find("1L").GetComponent<Slide>().deployed && Find("1L/RaftBarriers").activeSelf);
			// Opening 1L also shows the cabin water and turns the redirect collider into a
			// trigger.
			Assert.True(Find("Water/CabinWater").activeSelf && Find("RedirectCollider2R").GetComponent<CapsuleCollider>().isTrigger);
			MelmevelBehavior redirected = GameObject.Find("Passenger redirect").GetComponent<Person>().mainBehavior;
			Assert.Equal("ExitPlane_StopAtExit RightOverwing2", redirected.behaviorName + " " + redirected.target);
			// Pressed again outside the cabin, the vest button inflates the vest.
			Run(Vest, "wait 2");
			Assert.True(User.hasInflatedLiveVest);
			Run("axis Vertical 1", "axis Vertical 0", "wait 2.5");
			Assert.Equal("1L", User.chosenExit);
			Walk(3);
			// Sitting on the raft parents the user to the raft seat 01A.
			Run(Raft, "wait 2");
			Assert.Equal("01A", User.transform.parent.name);
			// Both error arrays must sum to 0, which is what leads to the rating panel below.
			Assert.Equal(0, EvacGameLogger.loggerInstance.fatalErrors.Sum() + EvacGameLogger.loggerInstance.nonFatalErrors.Sum());

			Run("wait 2", "click " + Score + "ForwardButton ForwardPressed", "wait 0.5");
			Assert.Contains("load scene: EG_Debriefing_Mobile", output);
			Assert.True(Find("Debriefing/Rating").activeSelf);
			// The rating panel's three buttons each open a link or go forward to the menu.
			Run("click Debriefing/Rating OpenStore", "click Debriefing/Rating SendFeedback", "click Debriefing/Rating ForwardPressed", "wait 2");
			Assert.Contains(output, line => line.StartsWith("open url: https://play.google.com/store/apps/details?id="));
			Assert.Contains(output, line => line.StartsWith("open url: mailto:"));
			Assert.Contains("Level_03/Base/Unlocked/Label_Description1: LEVEL 3", Screen);

			// Level 2 done again: the score page leads straight to the menu.
			Start("EG02_UnplannedDitching_A320");
			// Setting the completion flag directly skips the play. On this second completion the
			// score page's forward button goes straight to the menu.
			User.scenarioCompleted = true;
			Run("wait 2", "click " + Score + "ForwardButton ForwardPressed", "wait 2");
			Assert.Contains("Level_03/Base/Unlocked", Screen);
		}

		[Fact]
		public void NoBeltAt45RewindsTo40AndNoBraceAt70To58()
		{
			StartLevel(2);
			Until(45);
			Run("wait 9");
			Assert.Contains("GameOverText: In case of aircraft instability", Screen);
			Assert.Equal(40, Clock, 1);
			Run("touch began 500 500", "wait 1.5", Belt, "wait 2");
			// No brace by 76.9 s gives a game-over that rewinds to about 58 s, just as the missing
			// belt at 54 s rewinds to about 40 s.
			Until(69.9);
			Run("wait 7");
			Assert.Contains("GameOverText: During an emergency landing", Screen);
			Assert.Equal(58, Clock, 1);
			Assert.Equal(1, Fatal(FatalErrorCause.NoSeatBelt));
			Assert.Equal(1, Fatal(FatalErrorCause.NoBrace));
		}

		[Fact]
		public void UpWithoutTheVestIsWarnedThenDrownsAndTheVestInflatedInsideKills()
		{
			ToTheWater(false);
			// Standing without the vest plays the nearby passenger's warning and counts
			// StandNoVest at once.
			Assert.Equal("NP7", Voice("Passenger nearby").clip.name);
			Assert.Equal(1, NonFatal(NonFatalErrorCause.StandNoVest));
			// The vest error is still 0 after 8 s and becomes 1 by 9.5 s. The game-over message
			// follows 4.5 s later.
			Run("wait 8");
			Assert.Equal(0, Fatal(FatalErrorCause.NoTakeLifeVest));
			Run("wait 1.5");
			Assert.Equal(1, Fatal(FatalErrorCause.NoTakeLifeVest));
			Run("wait 4.5");
			Assert.Contains("GameOverText: Take the life vest\nunder your seat", Screen);
			// The rewind puts the user back in the seat.
			Assert.True(User.isSeated);
			Run("touch began 500 500", "wait 1.5", Vest, "wait 2", StandUp, "wait 2");
			Assert.Contains(Buttons + "8/Text: INFLATE", Screen);
			// Inflating inside the cabin counts EarlyInflateLiveVest and plays the inflate-outside
			// call.
			Run(Vest, "wait 2");
			Assert.Equal(1, Fatal(FatalErrorCause.EarlyInflateLiveVest));
			Assert.Equal("GP_InflateOutside", Voice("2DSoundEvent").clip.name);
			Run("wait 7");
			// After the game-over the vest is no longer inflated.
			Assert.False(User.hasInflatedLiveVest);
			Assert.Contains("GameOverText: Do not inflate the life vest\ninside the aircraft", Screen);
		}

		[Fact]
		public void Door2RUnderTheWaterDrownsTheUserWhoComesBackInside()
		{
			ToTheWater(true);
			ToTheAisle();
			Walk(7, -1);
			Turn(1);
			Walk(2);
			// Opening 2R, whose door is under water, counts WaterDoor at once. Twelve seconds
			// later the door is closed again and the user stands at its inside respawn place.
			Run(Door, "wait 1");
			Assert.Equal(1, Fatal(FatalErrorCause.WaterDoor));
			Run("wait 12");
			Assert.Contains("GameOverText: When the door is under the water level", Screen);
			Assert.False(Find("2R").GetComponent<Door>().open);
			Assert.Equal(Find("2R/InsideRespawnPlace").transform.position, User.transform.position);
		}

		[Fact]
		public void SittingByTheRaftsEntranceIsLoggedAndGoingOnWithTheVestFlatSlips()
		{
			ToTheWater(true);
			ToTheAisle();
			Walk(11);
			Turn(1, -1);
			Walk(2);
			// Sitting at the raft as soon as the user is out of 1L counts SitOnRaftBlocking, and
			// the user stays standing.
			Run(Door, "wait 3.5", "axis Vertical 1", "axis Vertical 0", "wait 2.5", Raft, "wait 2");
			Assert.Equal(1, NonFatal(NonFatalErrorCause.SitOnRaftBlocking));
			Assert.False(User.isSeated);
			// Going on with the vest not inflated counts NoLifeVest, then a game-over at 1L's
			// outside respawn place.
			Walk(1.5);
			Assert.Equal(1, Fatal(FatalErrorCause.NoLifeVest));
			Run("wait 10");
			Assert.Contains("GameOverText: Inflate the life vest\nas soon as you exit the aircraft", Screen);
			Assert.Equal(Find("1L/OutsideRespawnPlace").transform.position, User.transform.position);
		}

		[Fact]
		public void TheNearbyPassengerFindsCartsAt2LAndGoesOnUnlessTheUserOpened2R()
		{
			ToTheWater(true);
			Passenger nearby = GameObject.Find("Passenger nearby").GetComponent<Passenger>();
			// After 6 s the nearby passenger is heading for 2L. After 3 more s he has checked the
			// carts and been redirected to LeftOverwing2.
			Run("wait 6");
			Assert.Equal("ExitPlane_CheckCartsAfterReachingExit 2L", nearby.mainBehavior.behaviorName + " " + nearby.mainBehavior.target);
			Run("wait 3");
			Assert.Equal("NP_Carts", Voice("Passenger nearby").clip.name);
			Assert.Equal("ExitPlane_CheckCartsAfterReachingExit LeftOverwing2", nearby.mainBehavior.behaviorName + " " + nearby.mainBehavior.target);

			// Again, with 2R opened while he is on his way: its button's behaviour, started without the
			// user's walk there, which takes longer than his.
			ToTheWater(true);
			// The door behaviour is started directly so that 2R opens before the nearby passenger
			// reaches 2L.
			User.SetTrackBehavior(new PersonBehaviorType { Name = "OpenFloorLevelDoor", Target = "2R" });
			Run("wait 12");
			Assert.Equal(1, Fatal(FatalErrorCause.WaterDoor));
			Assert.Null(Voice("Passenger nearby").clip);
			// With precision 2 the distance must round to 0.00, so he must be standing at the 2L
			// aisle place, without the carts call.
			Assert.Equal(0, Vector3.Distance(Place("2L/AislePlace"), GameObject.Find("Passenger nearby").transform.position), 2);
		}
	}
}
