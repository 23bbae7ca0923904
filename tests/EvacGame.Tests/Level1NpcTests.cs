// Level 1 (scene EG01_Overrun_777) after the impact: the passengers' way out, and the fire and
// smoke that grow from behind door 4 while the user waits at door 3.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static EvacGame.Tests.Level1Tests;
using static Player.Scenes;

namespace EvacGame.Tests
{
	public class Level1NpcTests : GameTest
	{
		static Passenger Passenger(string name) { return GameObject.Find("Passenger " + name).GetComponent<Passenger>(); }

		/// <summary>Through the impact, up onto the right aisle and forward to door 3, where the clock runs free.</summary>
		void ToDoor3()
		{
			StartLevel(1);
			Until(20.5);
			Run(Belt, "wait 2", Brace, "wait 2");
			Until(104);
			// After the impact the brace and then the belt are released before standing. The short
			// sideways push steps the user onto the aisle.
			Run(Brace, "wait 2", Belt, "wait 2", StandUp, "wait 2", "axis Horizontal 1", "wait 0.1", "axis Horizontal 0", "wait 2.4");
			Run("axis Vertical 1", "wait 2", "axis Vertical 0");
			Assert.Contains(User.currentAisles, a => a.aisleName == Aisle.AisleName.Doors3);
		}

		/// <summary>A tenth of a second at door 3; every 8 s the user shifts a little, so as not to stand still for 20 s.</summary>
		void Tick(int i)
		{
			// Ticks 79, 239 and so on move back (79 % 160 == 79). Ticks 159, 319 and so on move
			// forward, so the user ends near where they started.
			if (i % 80 == 79)
				Run("axis Vertical " + (i % 160 == 79 ? "-1" : "1"), "wait 0.1", "axis Vertical 0");
			else
				Run("wait 0.1");
		}

		[Fact]
		public void AfterTheImpactThePassengersLeaveTheirSeatsAndGoOutByTheirExits()
		{
			ToDoor3();
			Assert.True(Find("Flight Assistant 3L").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("CrewSpecific.GoLeft"));
			Assert.True(Find("Flight Assistant 3R").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("CrewSpecific.GoRight"));
			// Each watched passenger, with the door they must leave by.
			var exits = new Dictionary<string, string> { { "nearby", "3L" }, { "redirect", "3R" }, { "4To3 1", "3L" }, { "4To3 2", "3R" }, { "1", "3L" } };
			// The seats are taken before the loop because a passenger's seat is cleared once they
			// leave.
			Seat[] seats = exits.Keys.Select(name => Passenger(name).initialSeat).ToArray();
			var nearbyLeaves = new List<string>();
			// The loop stops when all five are Idle, or after 300 ticks, which is 30 s.
			for (int i = 0; i < 300 && exits.Keys.Any(name => Passenger(name).mainBehavior.behaviorName != "Idle"); i++) {
				Tick(i);
				nearbyLeaves.Add(Passenger("nearby").currentLeafBehavior.Name);
			}
			Assert.Contains("MoveOnAisle", nearbyLeaves);
			Assert.Contains("ExitDoor", nearbyLeaves);
			foreach (var exit in exits) {
				Passenger passenger = Passenger(exit.Key);
				Assert.Equal(exit.Value, passenger.chosenExit);
				Transform end = Find(exit.Value + "/Slide/SlideEnd").transform;
				// Each passenger must end within 0.02 of a point 10 units past the slide end,
				// along the slide's forward direction.
				Assert.InRange(Vector3.Distance(end.position + end.forward * 10f, passenger.transform.position), 0f, 0.02f);
				Assert.Null(passenger.currentSeat);
				Assert.False(passenger.isSeated);
			}
			Assert.All(seats, seat => Assert.True(seat.free));
			Assert.True(Find("3L").GetComponent<Door>().open && Find("3R").GetComponent<Door>().open);
			// Passenger 3 is not among the leavers and stays seated.
			Assert.True(Passenger("3").isSeated);
			Assert.Equal(0, EvacGameLogger.loggerInstance.fatalErrors.Sum());
		}

		[Fact]
		public void TheFireKillsTheKnockedOutPassengerInItAfter111AndTheSmokeBendsTheLateOneDown()
		{
			ToDoor3();
			Passenger late = Passenger("2"), knockedOut = Passenger("3");
			// The fire has not yet started when the user reaches door 3.
			Assert.Equal(0f, Find("CabinFire1").GetComponent<Fire>().slowActivation);
			bool bentInSmoke = false;
			int i;
			// The loop runs up to 400 ticks (40 s), until passenger 3's health condition is Dead.
			for (i = 0; i < 400 && knockedOut.currentLeafBehavior.HealthCondition != Schemas.HealthConditionType.Dead; i++) {
				Tick(i);
				// All three conditions must hold on the same tick, and seeing them on any tick is
				// enough.
				bentInSmoke |= late.currentLeafBehavior.Name == "MoveOnAisleBentDown" && late.mainBehavior.behaviorName == "ExitPlane_BentDown" && late.GetComponent<Animator>().GetBool("BentDown");
			}
			Assert.True(bentInSmoke);
			Assert.InRange(Clock, 135, 141);
			Assert.Equal("Idle", knockedOut.currentLeafBehavior.Name);
			Animator animator = knockedOut.GetComponent<Animator>();
			// The knocked-out passenger must be in one of the six seated knocked-out animation
			// states.
			Assert.Contains(new[] { "03", "03M", "04", "04M", "05", "05M" }, ko => animator.GetCurrentAnimatorStateInfo(0).IsName("IdleSeatedKO" + ko));
			Assert.Equal(1f, Find("CabinFire1").GetComponent<Fire>().slowActivation);
			Assert.Equal(1f, Find("CabinSmoke12").GetComponent<Smoke>().slowActivation);
			Assert.Equal("3R", late.chosenExit);
			Assert.Equal(0, EvacGameLogger.loggerInstance.fatalErrors.Sum());
		}
	}
}
