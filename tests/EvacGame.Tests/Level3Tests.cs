// Level 3 (scene EG03_AFatalEncounter) from the menu: up from the seat at the collision, the way
// out by door 3R, the scrap behind door 3L, and the bag kept.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Schemas;
using static EvacGameErrorManager;
using static EvacGame.Tests.Level1Tests;
using static Player.Scenes;

namespace EvacGame.Tests
{
	public class Level3Tests : GameTest
	{
		/// <summary>
		/// Each constant is a click command on a behaviour button, built from Buttons: Luggage
		/// clicks button 6 with index 5, and Jump clicks button 7 with index 6, so the index passed
		/// is always one less than the button's number.
		/// </summary>
		const string Luggage = "click " + Buttons + "6 BehaviorButtonClicked 5", Jump = "click " + Buttons + "7 BehaviorButtonClicked 6";

		/// <summary>From the menu, up from 20C onto the left aisle, facing the front.</summary>
		void ToTheAisle()
		{
			StartLevel(3);
			Assert.Contains("load scene: EG03_AFatalEncounter", output);
			// The horizontal axis is held for only 0.1 s and then released, which gives one
			// sideways step out of 20C onto the aisle. The last wait lets that step settle before
			// any walking starts.
			Run("wait 3", StandUp, "wait 2", "axis Horizontal 1", "wait 0.1", "axis Horizontal 0", "wait 2.4");
		}

		/// <summary>Up the left aisle to door 3 and a turn to face door 3R (way 1) or 3L (way -1).</summary>
		void ToDoor3(int way)
		{
			Walk(2.5);
			Turn(1, way);
		}

		[Fact]
		public void FromTheSeatDoor3RTheWingAndTheSlideLeadToTheDebriefingAndUnlockLevel4()
		{
			ToTheAisle();
			// On reaching the aisle the flight phase is already PostImpact, so level 3 starts
			// after the collision.
			Assert.Equal(FlightPhaseType.PostImpact, SimulationManager.simulationManagerInstance.GetCurrentFlightPhase());
			ToDoor3(1);
			Walk(2.5);
			Run("wait 4.5");
			// After 2.5 s of walking and a 4.5 s wait, the exit recorded as chosen is 3R.
			Assert.Equal("3R", User.chosenExit);
			Turn(1);
			Walk(1);
			Run(Jump, "wait 3");
			// Three seconds after the jump, the user stands exactly on the slide end of 3R.
			Assert.Equal(Place("3R/Slide/SlideEnd"), User.transform.position);
			Walk(8);
			EvacGameLogger logger = EvacGameLogger.loggerInstance;
			// The fatal error counts sum to 0, so no fatal error of any cause happened during the
			// whole run.
			Assert.Equal(0, logger.fatalErrors.Sum());
			Assert.Equal((3, "RunwayIncursion"), (logger.levelNum, logger.levelName));
			Assert.Contains("load scene: EG_Debriefing_Mobile", output);
			// Escape on the debriefing loads the menu, and the level 4 card there is now in its
			// Unlocked state.
			Run("key Escape", "wait 2");
			Assert.Equal("load scene: EG_Menu_Mobile", output.Last());
			Assert.Contains("Level_04/Base/Unlocked/Label_Description1: LEVEL 4", Screen);
		}

		[Fact]
		public void OpeningDoor3LBehindTheScrapPlaysDebrisDoorAndGivesControlBack()
		{
			ToTheAisle();
			ToDoor3(-1);
			Walk(0);
			Animator scrap = Find("Scrap").GetComponent<Animator>();
			Door door = Find("3L").GetComponent<Door>();
			Run("wait 1.5");
			// Within 1.5 s of Walk(0) at door 3L, exactly one DebrisDoor error is counted and the
			// scrap animator's flag is set.
			Assert.Equal(1, Fatal(FatalErrorCause.DebrisDoor));
			Assert.True(scrap.GetBool("Scrap"));
			Run("wait 3.5");
			// After 3.5 s more the scene is put back: the scrap flag is cleared and the door is
			// neither open nor opening.
			Assert.False(scrap.GetBool("Scrap") || door.open || door.opening);
			// The fade is fully opaque (alpha 1) while the user is moved to the respawn place
			// inside 3L.
			Assert.Equal(1f, Find("Fade").GetComponent<Image>().color.a);
			Assert.Equal(Place("3L/InsideRespawnPlace"), User.transform.position);
			Run("wait 2");
			Assert.Contains("GameOverText: When there is debris behind a door,\ndo not open it", Screen);
			// A touch dismisses the game over. After 3.5 s the fade is clear, BEND is offered, the
			// behaviour is Idle and the chosen exit is empty.
			Run("touch began 500 500", "wait 3.5");
			Assert.Equal(0f, Find("Fade").GetComponent<Image>().color.a);
			Assert.Contains(Buttons + "9/Text: BEND", Screen);
			Assert.Equal(("Idle", ""), (User.currentLeafBehavior.Name, User.chosenExit));
		}

		[Fact]
		public void KeepingTheBagGivesKeepLuggageAndResetsItsBin()
		{
			ToTheAisle();
			// Luggage is clicked right on the aisle, and 2 s later the user holds the bag.
			Run(Luggage, "wait 2");
			Assert.True(User.hasLuggage);
			Run("wait 6.5");
			Assert.Equal(1, Fatal(FatalErrorCause.KeepLuggage));
			Run("wait 2");
			Assert.Equal(Place("AisleRespawnPlace"), User.transform.position);
			// After the KeepLuggage error, bin L 22 is rotated back, its shelf luggage is shown
			// again and the user no longer has the bag.
			Assert.Equal(Quaternion.Euler(270f, 90f, 180f), Find("OverHeadBin_L 22").transform.localRotation);
			Assert.True(Find("OverHeadBin_L 22/LuggageOnShelf").activeSelf);
			Assert.False(User.hasLuggage);
			Run("wait 2", "touch began 500 500", "wait 1.5");
			// After the retry, button 6 offers TAKE again, so the bag can be taken a second time.
			Assert.Contains(Buttons + "6/Text: TAKE", Screen);
		}
	}
}
