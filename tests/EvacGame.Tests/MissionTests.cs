// Levels 7 and 8 (scene AirbusA320): the random mission from the menu's card, its game over and
// success, and the level editor's scenario.
using System.Linq;
using UnityEngine;
using Xunit;
using Schemas;
using static EvacGame.Tests.Level1Tests;
using static Player.Scenes;

namespace EvacGame.Tests
{
	public class MissionTests : GameTest
	{
		/// <summary>
		/// Path prefix of the Retry, NewEdit and ExitToMenu buttons shown at the end of a mission.
		/// </summary>
		const string Over = "Canvas/MessageTextPanel/RetryOrExitButtons/";

		/// <summary>
		/// Looks up the one ElevgenRandom on each read. After NewEdit it can therefore return a
		/// different scenario object than before.
		/// </summary>
		static ElevgenScenarioType Random { get { return Object.FindObjectOfType<ElevgenRandom>().currentElevgenScenario; } }

		/// <summary>The random mission's card, then its scenario made known and played again: at the
		/// airport (on the river if the water rises in waterTime s), the user in 10A (or another seat
		/// of row 10) by the left overwing exit 1, only the parts given broken or burning.</summary>
		ElevgenScenarioType Mission(ElevgenAircraftComponentType? broken, ElevgenAircraftComponentType? burning, double waterTime = 0, SeatColumnType seat = SeatColumnType.A)
		{
			// Level 7 is started to get a generated scenario, which is changed in place. Retry
			// then replays that same object with the changes.
			StartLevel(7);
			ElevgenScenarioType scenario = Random;
			foreach (ElevgenAircraftDamageSetType damage in scenario.ElevgenAircraftDamageSet) {
				// For each damage entry, a part is marked broken only if it equals broken, and on
				// fire only if it equals burning. For example, Mission(Tail, null) breaks only the
				// tail and sets nothing on fire, and passing null for both leaves every part
				// undamaged.
				damage.ElevgenIsBroken = damage.ElevgenAircraftComponent == broken;
				damage.ElevgenIsOnFire = damage.ElevgenAircraftComponent == burning;
			}
			// Any waterTime above 0 selects the river, and 0 selects the airport. The danger is
			// always replaced, with the water time marked as specified even when it is 0.
			scenario.ElevgenInitialData.ElevgenPlace = waterTime > 0 ? PlaceType.River : PlaceType.Airport;
			scenario.ElevgenDanger = new ElevgenDangerType { ElevgenWaterTimeToReachMaxLevel = waterTime, ElevgenWaterTimeToReachMaxLevelSpecified = true };
			scenario.ElevgenInitialData.ElevgenUserSeat = new SeatType { Row = 10, Column = seat };
			GameOverManager.gameOverManagerInstance.Retry();
			// Waits 1.5 s after Retry so the replayed scenario has started before the caller goes
			// on.
			Run("wait 1.5");
			return scenario;
		}

		/// <summary>After the impact, up from the seat and EXIT LEFT by the overwing exit 1.</summary>
		void ExitLeft()
		{
			// Waits until 5.5 s, just after the impact at 5 s. Then Belt, StandUp, and a check
			// that EXIT LEFT is offered next to row 10.
			Until(5.5);
			Run(Belt, "wait 2", StandUp, "wait 2");
			Assert.Contains(Buttons + "1/Text: EXIT LEFT", Screen);
			Run("click " + Buttons + "1 BehaviorButtonClicked 0", "wait 5");
		}

		[Fact]
		public void EachStartGeneratesAScenarioWhoseClockRunsToTheImpact()
		{
			string[] damages = new string[4];
			for (int i = 0; i < damages.Length; i++) {
				StartLevel(7);
				// Each start's damage flags are joined into one string, such as
				// "True/False,False/False". At least two of the four strings must differ.
				damages[i] = string.Join(",", Random.ElevgenAircraftDamageSet.Select(d => d.ElevgenIsBroken + "/" + d.ElevgenIsOnFire));
			}
			Assert.True(damages.Distinct().Count() > 1);
			// The scene loaded is named after the place value, for example "load scene: Airport".
			Assert.Contains("load scene: " + Random.ElevgenInitialData.ElevgenPlace, output);
			Assert.Equal(7, EvacGameLogger.loggerInstance.levelNum);
			SimulationManager simulation = SimulationManager.simulationManagerInstance;
			// Before 5 s the phase is Landing with the floor lights off. At 5 s it is PostImpact
			// with the lights on.
			Assert.Equal(FlightPhaseType.Landing, simulation.GetCurrentFlightPhase());
			Assert.False(Find("A320_Lights/FloorPathLights").activeSelf);
			Until(5);
			Assert.Equal(FlightPhaseType.PostImpact, simulation.GetCurrentFlightPhase());
			Assert.True(Find("A320_Lights/FloorPathLights").activeSelf);
		}

		[Fact]
		public void OutByTheWingToASafeAreaWinsAndUnlocksTheEditor()
		{
			// With only the tail broken, the left overwing exit 1 works and is the exit chosen.
			Mission(ElevgenAircraftComponentType.Tail, null);
			ExitLeft();
			Assert.Equal("LeftOverwing1", User.chosenExit);
			// Jump, then 3 s forward, reaches a safe area, which ends the mission with the gold
			// medal.
			Run("click " + Buttons + "7 BehaviorButtonClicked 6", "wait 3", "axis Vertical 1", "wait 3", "axis Vertical 0", "wait 3");
			Assert.Contains("GameOverText: Evacuation successfully completed", Screen);
			Assert.Contains("MessageTextPanel/Image: MGGoldMedal", Screen);
			// Among the other passengers, some leave by 1L and none choose a door starting with 2.
			// The 2L slide is not deployable.
			Passenger[] others = Object.FindObjectsOfType<Passenger>().Where(p => p != User).ToArray();
			Assert.Contains(others, p => p.chosenExit == "1L");
			Assert.DoesNotContain(others, p => p.chosenExit.StartsWith("2"));
			Assert.True(GameObject.Find("LeftOverwing1").GetComponent<Slide>().deployed && GameObject.Find("1L").GetComponent<Slide>().deployed);
			Assert.False(GameObject.Find("2L").GetComponent<Slide>().deployable);

			// Going back to the menu after the win shows level 8, the editor, as unlocked.
			Run("click " + Over + "ExitToMenu ExitToMenu", "wait 2");
			Assert.Contains("load scene: EG_Menu_Mobile", output.Last());
			Assert.Contains("Level_08/Base/Unlocked/Label_Description1: LEVEL 8", Screen);
		}

		[Fact]
		public void ForcingOpenTheExitByTheBurningEngineOrTheBrokenWingKillsTheUser()
		{
			// With the left engine on fire, opening the left exit ends in the fire message. The
			// end panel then offers RETRY, NEW and MENU.
			Mission(null, ElevgenAircraftComponentType.LeftEngine);
			ExitLeft();
			Run("wait 5");
			Assert.Contains("GameOverText: When there is fire behind a door,\ndo not open it", Screen);
			Assert.Contains("MessageTextPanel/Image: NoExit", Screen);
			Assert.Contains(Over + "Retry/Text: RETRY", Screen);
			Assert.Contains(Over + "NewEdit/Text: NEW", Screen);
			Assert.Contains(Over + "ExitToMenu/Text: MENU", Screen);

			// A second mission, with the left wing broken and no fire, ends at the same exit with
			// the debris message instead.
			Mission(ElevgenAircraftComponentType.LeftWing, null);
			ExitLeft();
			Run("wait 2");
			Assert.Contains("GameOverText: When there is debris behind a door,\ndo not open it", Screen);
		}

		[Fact]
		public void OffTheWingTheUserFallsAndAfterTheSlideAnUnsafeAreaHurtsHim()
		{
			Mission(null, null);
			ExitLeft();
			// Walking 3 s off the wing without the slide ends in the message about leaving by the
			// wing slides.
			Walk(3);
			Run("wait 4");
			Assert.Contains("GameOverText: Leave the wings\nusing the wing slides", Screen);

			Mission(null, null);
			ExitLeft();
			// After the jump, a turn and a 3 s walk, the user is hurt in an unsafe area, which
			// ends in the safe-place message.
			Run("click " + Buttons + "7 BehaviorButtonClicked 6", "wait 3");
			Turn(1);
			Walk(3);
			Run("wait 4");
			Assert.Contains("GameOverText: Quickly reach a safe place\nfar from the aircraft", Screen);
		}

		[Fact]
		public void OnTheRiverPastTheWaterTimeTheUserDrownsSeatedOrOnTheAisle()
		{
			// With the water rising in 20 s, a user still seated in 10A drowns by 33 s, gets the
			// seat message, and the camera has an UnderWater component.
			Mission(null, null, 20);
			Until(25);
			Run("wait 8");
			Assert.Contains("GameOverText: Do not waste time on seat\nQuickly reach the closest usable exit", Screen);
			Assert.NotNull(GameObject.Find("UserCamera").GetComponent<UnderWater>());

			// From 10C the user is already on the aisle, with no seat, when the water comes, so
			// the message is about reaching an exit instead.
			Mission(null, null, 20, SeatColumnType.C);
			Until(5.5);
			Run(Belt, "wait 2", StandUp, "wait 2", "axis Horizontal 1", "wait 0.1", "axis Horizontal 0", "wait 2");
			Assert.Null(User.currentSeat);
			Until(25);
			Run("wait 8");
			Assert.Contains("GameOverText: Quickly reach the closest usable exit\nFollow floor lights", Screen);
		}

		[Fact]
		public void SeatedInSmokeTheUserDiesThenRetryPlaysTheScenarioAgainAndNewAnother()
		{
			// With the left engine burning and the user left seated, 20 s after the impact the
			// smoke kills, giving the bend-over message.
			ElevgenScenarioType scenario = Mission(null, ElevgenAircraftComponentType.LeftEngine);
			Until(5);
			Run("wait 20");
			Assert.Contains("GameOverText: Bend over and protect\nnose and mouth from smoke", Screen);
			Assert.Contains("MessageTextPanel/Image: BendDown", Screen);
			Assert.Contains(Over + "NewEdit/Text: NEW", Screen);

			Run("click " + Over + "Retry Retry", "wait 1.5");
			Assert.DoesNotContain("GameOverText", Screen);
			// Retry keeps the very same scenario object.
			Assert.Same(scenario, Random);
			Until(5);
			// NewEdit replaces the scenario while only one ElevgenRandom remains, and loads the
			// scene named after the new scenario's place.
			Run("wait 20", "click " + Over + "NewEdit NewEdit", "wait 1.5");
			Assert.Single(Object.FindObjectsOfType<ElevgenRandom>());
			Assert.NotSame(scenario, Random);
			Assert.Equal("load scene: " + Random.ElevgenInitialData.ElevgenPlace, output.Last());
		}

		[Fact]
		public void TheEditorsTailAndLeftEngineMakeTheMissionThenEditGoesBack()
		{
			StartLevel(8);
			// In the editor the tail is marked broken, the left engine set on fire and the water
			// time set to 90 s.
			Run("click Editor/Tail/Broken ToggleBroken Tail", "click Editor/LeftEngine/OnFire ToggleOnFire LeftEngine", "click Editor/WaterTime SetWaterTime 90");
			Assert.Contains("image Editor/Tail/Broken: Toggle_Active", Screen);
			Assert.Contains("image Editor/Tail/OnFire: Toggle_Deactive", Screen);
			Assert.Contains("text Editor/WaterTime/Text: 90 s", Screen);
			// The place is set to River straight on the editor's scenario, since no editor click
			// is used for it.
			Object.FindObjectOfType<ElevgenUI>().currentElevgenScenario.ElevgenInitialData.ElevgenPlace = PlaceType.River;
			Run("click Editor/StartButton StartMission", "wait 1");
			Until(6.5);
			Assert.Equal(8, EvacGameLogger.loggerInstance.levelNum);
			Assert.Equal("FA_Evacuate", GameObject.Find("CrewSeat1L").GetComponent<AudioSource>().clip.name);
			Assert.Equal("FA_ExitBlocked", GameObject.Find("CrewSeat2L").GetComponent<AudioSource>().clip.name);
			// Only the tail is damaged. 2L and 2R cannot be opened, while 1L can.
			Assert.True(DamageManager.instance.tail && !DamageManager.instance.head);
			Assert.False(GameObject.Find("2L").GetComponent<Door>().openable || GameObject.Find("2R").GetComponent<Door>().openable);
			Assert.True(GameObject.Find("1L").GetComponent<Door>().openable);
			Assert.True(Find("PlaneAndPlaceholders/Effects/BigFireLeftEngine/Flames").activeSelf);
			// The fire source clone sits at the left engine's fire place, and the water total time
			// is the editor's 90 s.
			Assert.Equal(GameObject.Find("FirePlaceLeftEngine").transform.position, GameObject.Find("FireSourceTemplate(Clone)").transform.position);
			Assert.Equal(90f, GameObject.Find("WaterActivator").GetComponent<WaterActivator>().totalTime);

			// scenarioCompleted is set by hand to reach the end panel without playing, where
			// NewEdit reads EDIT. The editor then reopens with the toggles as they were.
			User.scenarioCompleted = true;
			Run("wait 3");
			Assert.Contains(Over + "NewEdit/Text: EDIT", Screen);
			Run("click " + Over + "NewEdit NewEdit", "wait 1.5");
			Assert.Equal("load scene: LevelEditor", output.Last());
			Assert.Contains("image Editor/Tail/Broken: Toggle_Active", Screen);
			Assert.Contains("image Editor/LeftEngine/OnFire: Toggle_Active", Screen);
		}
	}
}
