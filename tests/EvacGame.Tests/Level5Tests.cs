// Level 5 (scene EG05_RejectedTakeOff): the rejected take-off, the luggagers and door 1R, from the menu.
using System.Linq;
using UnityEngine;
using Xunit;
using static EvacGameErrorManager;
using static EvacGame.Tests.Level1Tests;
using static Player.Scenes;

namespace EvacGame.Tests
{
	public class Level5Tests : GameTest
	{
		/// <summary>The luggage button (take, drop or warn), the jump and the right overwing exit.</summary>
		const string Luggage = "click " + Buttons + "6 BehaviorButtonClicked 5", Jump = "click " + Buttons + "7 BehaviorButtonClicked 6", ExitRight = "click " + Buttons + "4 BehaviorButtonClicked 3";

		/// <summary>
		/// Finds a luggager by name, for example "Luggager 14C" for seat 14C.
		/// </summary>
		static Passenger Luggager(string seat) { return GameObject.Find("Luggager " + seat).GetComponent<Passenger>(); }

		void StartLevel5()
		{
			// Every test in this class starts through here, either directly or by way of
			// ToTheAisle.
			StartLevel(5);
			Assert.Contains("load scene: EG05_RejectedTakeOff", output);
		}

		/// <summary>Belted through the take-off, then up, to 16B once the nearby passenger has left it,
		/// into the aisle and forward to the first luggage trap.</summary>
		void ToTheAisle()
		{
			StartLevel5();
			Until(6);
			Run(Belt, "wait 2");
			Until(65.5);
			// Belt is clicked again at 65.5 s, after the aircraft has stopped, before StandUp. The
			// 4 s wait and the two pushes to the left, of 0.5 s and 0.1 s, bring the user into the
			// aisle.
			Run(Belt, "wait 2", StandUp, "wait 4", "axis Horizontal -1", "wait 0.5", "axis Horizontal 0", "wait 2");
			Run("axis Horizontal -1", "wait 0.1", "axis Horizontal 0", "wait 3");
			// z -2.2 is where the first luggage trap is met.
			WalkTo(-2.2f);
		}

		/// <summary>Forward until z, or the clock stops.</summary>
		void WalkTo(float z)
		{
			Run("axis Vertical 1");
			// Checks every 0.1 s, for at most 100 checks (10 s of game time). It stops as soon as
			// z reaches the target or the simulation clock speed is 0. For example, WalkTo(1.6f)
			// from z -2.2 stops at the first check where z is at least 1.6.
			for (int i = 0; i < 100 && User.transform.position.z < z && SimulationManager.simulationManagerInstance.simulationClockSpeed > 0; i++)
				Run("wait 0.1");
			// The axis is released in every case, including when the 100 checks run out.
			Run("axis Vertical 0");
		}

		void WaitForBag(string seat)
		{
			// Waits at most 150 × 0.1 s = 15 s. If the luggager never takes his bag, it returns
			// anyway and the caller's checks decide.
			for (int i = 0; i < 150 && !Luggager(seat).hasLuggage; i++)
				Run("wait 0.1");
		}

		/// <summary>Waits for the luggager to have his bag in hand, then warns him.</summary>
		void WarnLuggager(string seat)
		{
			WaitForBag(seat);
			// With a bag in the luggager's hand, the Luggage button acts as the warning. After 1.5
			// s he no longer holds the bag.
			Run("wait 0.2", Luggage, "wait 1.5");
			Assert.False(Luggager(seat).hasLuggage);
		}

		[Fact]
		public void BeltedThroughTheRejectedTakeOffTheAircraftStops()
		{
			StartLevel5();
			Until(6);
			Run(Belt, "wait 2");
			Until(36);
			// By 36 s the B777 is gone. By 60 s the take-off has started with a camera shake of
			// 0.8, and by 66 s the shake is 0 and the floor lights are on.
			Assert.Null(GameObject.Find("B777"));
			Until(60);
			Assert.True(GameObject.Find("ERJ145_Prefab").GetComponent<Animator>().GetBool("TakeOffStarted"));
			Assert.Equal(0.8f, ShakeCamera.instance.Intensity);
			Until(66);
			Assert.Equal(0f, ShakeCamera.instance.Intensity);
			Assert.True(Find("ERJ145_Lights/FloorPathLights").activeSelf);
			Assert.Equal(0, EvacGameLogger.loggerInstance.fatalErrors.Sum());
			// While the user is still belted, button 2 offers STAND.
			Assert.Contains(Buttons + "2/Text: STAND", Screen);
		}

		[Fact]
		public void NoBeltInTheRejectedTakeOffRewindsTo35()
		{
			StartLevel5();
			// Unbelted, one NoSeatBeltTakeOff error is counted by 58.4 s, and the game over
			// rewinds to 35 s with the take-off not yet started.
			Until(57.9);
			Run("wait 0.5");
			Assert.Equal(1, Fatal(FatalErrorCause.NoSeatBeltTakeOff));
			Run("wait 10");
			Assert.Contains("GameOverText: During the take-off", Screen);
			Assert.Equal(35, Clock, 1);
			Assert.False(GameObject.Find("ERJ145_Prefab").GetComponent<Animator>().GetBool("TakeOffStarted"));
			// After the retry the user belts up. At 66 s the count is still 1, so no second error
			// is added.
			Run("touch began 500 500", "wait 1.5", Belt, "wait 2");
			Until(66);
			Assert.Equal(1, Fatal(FatalErrorCause.NoSeatBeltTakeOff));
		}

		/// <summary>Each luggager warned, to door 1R, out onto its sill and down onto the tarmac.</summary>
		void OutAt1R()
		{
			ToTheAisle();
			// The luggagers are warned in order 14C, 10B and 8B, each after walking up to the next
			// z: 1.6, then 3.3, then 9 at door 1R.
			WarnLuggager("14C");
			WalkTo(1.6f);
			WarnLuggager("10B");
			WalkTo(3.3f);
			WarnLuggager("8B");
			WalkTo(9f);
			Assert.Equal("FA02", GameObject.Find("Flight Assistant 1L").GetComponent<AudioSource>().clip.name);
			// HorizontalR is held for 1 s, then forward is pressed and released at once. Three
			// seconds later Jump is clicked, which sets the chosen exit to 1R.
			Run("axis HorizontalR 1", "wait 1", "axis HorizontalR 0", "axis Vertical 1", "axis Vertical 0", "wait 3", Jump, "wait 2");
			Assert.Equal("1R", User.chosenExit);
		}

		[Fact]
		public void EachLuggagerWarnedTheUserGetsOutAt1RAndAway()
		{
			OutAt1R();
			// Walking away to z 16 loads the debriefing with no fatal error, and Replay there
			// reloads the level's scene.
			WalkTo(16f);
			Run("wait 2");
			Assert.Equal(0, EvacGameLogger.loggerInstance.fatalErrors.Sum());
			Assert.Equal("load scene: EG_Debriefing_Mobile", output.Last());
			Run("click Debriefing/ScoreDebriefing/Base/ReplayButton Replay", "wait 1");
			Assert.Equal("load scene: EG05_RejectedTakeOff", output.Last());
		}

		[Fact]
		public void PassingALuggagerUnwarnedBurnsAndRewindsToHim()
		{
			ToTheAisle();
			WaitForBag("14C");
			// Walking to z 1.4 past 14C while he holds his bag unwarned gives
			// BurstBecauseOfLuggager.
			WalkTo(1.4f);
			Assert.Equal(1, Fatal(FatalErrorCause.BurstBecauseOfLuggager));
			Run("wait 6");
			// The rewind puts the user back at z about -2.6. Luggager 14C is Idle again, bin 05 is
			// closed at zero angles and its luggage is back on the shelf, so the warning can be
			// given again.
			Assert.Equal(-2.6f, User.transform.position.z, 1);
			Assert.Equal("Idle", Luggager("14C").currentLeafBehavior.Name);
			Assert.Equal(Vector3.zero, GameObject.Find("OverheadBin_05").transform.localEulerAngles);
			Assert.True(GameObject.Find("LuggageOnShelfPassenger_05").activeSelf);
			Run("touch began 500 500", "wait 1.5");
			WarnLuggager("14C");
		}

		[Fact]
		public void OpeningAnOverwingExitFromItsRowBurnsAndLeavesTheUserInTheAisle()
		{
			ToTheAisle();
			WarnLuggager("14C");
			// At z 1.5 the user is still in seat row 11, where 11C is current. Opening the right
			// overwing exit from there gives FireDoor.
			WalkTo(1.5f);
			Run(ExitRight, "wait 0.5");
			Assert.Equal(1, Fatal(FatalErrorCause.FireDoor));
			Assert.Equal("11C", User.currentSeat.name);
			Run("wait 10");
			// Ten seconds later the seat is cleared, the user is at the wings aisle respawn place,
			// RightOverwing1 is closed and no exit is chosen.
			Assert.Null(User.currentSeat);
			Assert.Equal(Find("WingsAisleRespawnPlace").transform.position, User.transform.position);
			Assert.False(Find("RightOverwing1").GetComponent<Door>().open);
			Assert.Equal(string.Empty, User.chosenExit);
		}

		[Fact]
		public void BackUnderTheBurningWingTheUserIsHurtAndRespawnsAway()
		{
			OutAt1R();
			// Walking back for 4 s from the spot below 1R gives HurtInUnsafeArea and a respawn at
			// ExternalRespawnPlaceR.
			Run("axis Vertical -1", "wait 4", "axis Vertical 0", "wait 8");
			Assert.Equal(1, Fatal(FatalErrorCause.HurtInUnsafeArea));
			Assert.Equal(Find("ExternalRespawnPlaceR").transform.position, User.transform.position);
		}

		[Fact]
		public void KeepingTheBagKillsAndRewindsTo78()
		{
			ToTheAisle();
			// Taking the bag at the first trap counts a non-fatal TakenLuggage and, within 7 s, a
			// fatal KeepLuggage.
			Run(Luggage, "wait 7");
			Assert.Equal(1, NonFatal(NonFatalErrorCause.TakenLuggage));
			Assert.Equal(1, Fatal(FatalErrorCause.KeepLuggage));
			Run("wait 2");
			// The clock rewinds to 78 s, the user is back at z about -2.4 and the luggage is on
			// the shelf again.
			Assert.Equal(78, Clock, 1);
			Assert.Equal(-2.4f, User.transform.position.z, 1);
			Assert.True(Find("OverheadBins/LuggageOnShelf").activeSelf);
		}
	}
}
