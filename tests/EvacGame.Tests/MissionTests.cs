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
		const string Over = "Canvas/MessageTextPanel/RetryOrExitButtons/";

		static ElevgenScenarioType Random { get { return Object.FindObjectOfType<ElevgenRandom>().currentElevgenScenario; } }

		/// <summary>The random mission's card, then its scenario made known and played again: at the
		/// airport, the user in 10A by the left overwing exit 1, only the parts given broken or burning.</summary>
		ElevgenScenarioType Mission(ElevgenAircraftComponentType? broken, ElevgenAircraftComponentType? burning)
		{
			StartLevel(7);
			ElevgenScenarioType scenario = Random;
			foreach (ElevgenAircraftDamageSetType damage in scenario.ElevgenAircraftDamageSet) {
				damage.ElevgenIsBroken = damage.ElevgenAircraftComponent == broken;
				damage.ElevgenIsOnFire = damage.ElevgenAircraftComponent == burning;
			}
			scenario.ElevgenInitialData.ElevgenPlace = PlaceType.Airport;
			scenario.ElevgenInitialData.ElevgenUserSeat = new SeatType { Row = 10, Column = SeatColumnType.A };
			GameOverManager.gameOverManagerInstance.Retry();
			Run("wait 1.5");
			return scenario;
		}

		[Fact]
		public void EachStartGeneratesAScenarioWhoseClockRunsToTheImpact()
		{
			string[] damages = new string[4];
			for (int i = 0; i < damages.Length; i++) {
				StartLevel(7);
				damages[i] = string.Join(",", Random.ElevgenAircraftDamageSet.Select(d => d.ElevgenIsBroken + "/" + d.ElevgenIsOnFire));
			}
			Assert.True(damages.Distinct().Count() > 1);
			Assert.Contains("load scene: " + Random.ElevgenInitialData.ElevgenPlace, output);
			Assert.Equal(7, EvacGameLogger.loggerInstance.levelNum);
			SimulationManager simulation = SimulationManager.simulationManagerInstance;
			Assert.Equal(FlightPhaseType.Landing, simulation.GetCurrentFlightPhase());
			Assert.False(Find("A320_Lights/FloorPathLights").activeSelf);
			Until(5);
			Assert.Equal(FlightPhaseType.PostImpact, simulation.GetCurrentFlightPhase());
			Assert.True(Find("A320_Lights/FloorPathLights").activeSelf);
		}

		[Fact]
		public void OutByTheWingToASafeAreaWinsAndUnlocksTheEditor()
		{
			Mission(ElevgenAircraftComponentType.Tail, null);
			Until(5.5);
			Run(Belt, "wait 2", StandUp, "wait 2");
			Assert.Contains(Buttons + "1/Text: EXIT LEFT", Screen);
			Run("click " + Buttons + "1 BehaviorButtonClicked 0", "wait 5");
			Assert.Equal("LeftOverwing1", User.chosenExit);
			Run("click " + Buttons + "7 BehaviorButtonClicked 6", "wait 3", "axis Vertical 1", "wait 3", "axis Vertical 0", "wait 3");
			Assert.Contains("GameOverText: Evacuation successfully completed", Screen);
			Assert.Contains("MessageTextPanel/Image: MGGoldMedal", Screen);
			Passenger[] others = Object.FindObjectsOfType<Passenger>().Where(p => p != User).ToArray();
			Assert.Contains(others, p => p.chosenExit == "1L");
			Assert.DoesNotContain(others, p => p.chosenExit.StartsWith("2"));
			Assert.True(GameObject.Find("LeftOverwing1").GetComponent<Slide>().deployed && GameObject.Find("1L").GetComponent<Slide>().deployed);
			Assert.False(GameObject.Find("2L").GetComponent<Slide>().deployable);

			Run("click " + Over + "ExitToMenu ExitToMenu", "wait 2");
			Assert.Contains("load scene: EG_Menu_Mobile", output.Last());
			Assert.Contains("Level_08/Base/Unlocked/Label_Description1: LEVEL 8", Screen);
		}

		[Fact]
		public void SeatedInSmokeTheUserDiesThenRetryPlaysTheScenarioAgainAndNewAnother()
		{
			ElevgenScenarioType scenario = Mission(null, ElevgenAircraftComponentType.LeftEngine);
			Until(5);
			Run("wait 20");
			Assert.Contains("GameOverText: Bend over and protect\nnose and mouth from smoke", Screen);
			Assert.Contains("MessageTextPanel/Image: BendDown", Screen);
			Assert.Contains(Over + "NewEdit/Text: NEW", Screen);

			Run("click " + Over + "Retry Retry", "wait 1.5");
			Assert.DoesNotContain("GameOverText", Screen);
			Assert.Same(scenario, Random);
			Until(5);
			Run("wait 20", "click " + Over + "NewEdit NewEdit", "wait 1.5");
			Assert.Single(Object.FindObjectsOfType<ElevgenRandom>());
			Assert.NotSame(scenario, Random);
			Assert.Equal("load scene: " + Random.ElevgenInitialData.ElevgenPlace, output.Last());
		}

		[Fact]
		public void TheEditorsTailAndLeftEngineMakeTheMissionThenEditGoesBack()
		{
			StartLevel(8);
			Run("click Editor/Tail/Broken ToggleBroken Tail", "click Editor/LeftEngine/OnFire ToggleOnFire LeftEngine", "click Editor/WaterTime SetWaterTime 90");
			Assert.Contains("image Editor/Tail/Broken: Toggle_Active", Screen);
			Assert.Contains("image Editor/Tail/OnFire: Toggle_Deactive", Screen);
			Assert.Contains("text Editor/WaterTime/Text: 90 s", Screen);
			Object.FindObjectOfType<ElevgenUI>().currentElevgenScenario.ElevgenInitialData.ElevgenPlace = PlaceType.River;
			Run("click Editor/StartButton StartMission", "wait 1");
			Until(6.5);
			Assert.Equal(8, EvacGameLogger.loggerInstance.levelNum);
			Assert.Equal("FA_Evacuate", GameObject.Find("CrewSeat1L").GetComponent<AudioSource>().clip.name);
			Assert.Equal("FA_ExitBlocked", GameObject.Find("CrewSeat2L").GetComponent<AudioSource>().clip.name);
			Assert.True(DamageManager.instance.tail && !DamageManager.instance.head);
			Assert.False(GameObject.Find("2L").GetComponent<Door>().openable || GameObject.Find("2R").GetComponent<Door>().openable);
			Assert.True(GameObject.Find("1L").GetComponent<Door>().openable);
			Assert.True(Find("PlaneAndPlaceholders/Effects/BigFireLeftEngine/Flames").activeSelf);
			Assert.Equal(GameObject.Find("FirePlaceLeftEngine").transform.position, GameObject.Find("FireSourceTemplate(Clone)").transform.position);
			Assert.Equal(90f, GameObject.Find("WaterActivator").GetComponent<WaterActivator>().totalTime);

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
