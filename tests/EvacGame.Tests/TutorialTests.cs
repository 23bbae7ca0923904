// The boarding tutorial (scene EG00_Tutorial_A320), played through the player.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Player.Scenes;

namespace EvacGame.Tests
{
	public class TutorialTests : GameTest
	{
		/// <summary>
		/// Button paths are built by appending the button number straight onto this prefix, so "6"
		/// selects BehaviorButton6.
		/// </summary>
		const string Buttons = "Canvas/BehaviorPanel/PanelWithBehaviorButtons/BehaviorButton";

		/// <summary>
		/// Holds Vertical forward, releases it, then waits one more step so the player has stopped
		/// before the next check.
		/// </summary>
		static readonly string[] ToCrew = { "axis Vertical 1", "wait 6", "axis Vertical 0", "wait 1" };
		/// <summary>Turned aft, then down the aisle to row 19.</summary>
		static readonly string[] ToSeatRow = { "axis HorizontalR 1", "wait 1", "axis HorizontalR 0", "axis Vertical 1", "wait 6", "axis Vertical 0", "wait 1" };
		/// <summary>
		/// Clicking BehaviorButton6 stows the bag: afterwards the hand-held luggage is hidden and
		/// LuggageOnShelf is shown.
		/// </summary>
		static readonly string[] DropTheBag = { "click " + Buttons + "6 BehaviorButtonClicked 5", "wait 6" };
		/// <summary>
		/// Sidesteps along Horizontal from seat D19 into row 19's window seat F19.
		/// </summary>
		static readonly string[] ToWindowSeat = { "axis Horizontal 1", "wait 3", "axis Horizontal 0", "wait 1" };

		/// <summary>
		/// Single throws unless Records/EvacGameLog holds exactly one file, so each test expects
		/// exactly one saved record.
		/// </summary>
		string Record()
		{
			return File.ReadAllText(Directory.GetFiles(Path.Combine(data, "Records", "EvacGameLog")).Single());
		}

		[Fact]
		public void BoardingToTheWindowSeatCompletesTheTutorial()
		{
			Start("EG00_Tutorial_A320");
			Run(ToCrew);
			Assert.Contains("TutorialTitleText: Turn in the direction shown by the crew", Screen);

			// The step arrays are concatenated into one array so they run as a single sequence.
			Run(ToSeatRow.Concat(DropTheBag).ToArray());
			Assert.False(Find("Player/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/LuggageHorizontal").activeSelf);
			Assert.True(Find("LuggageOnShelf").activeSelf);
			// Positions are floats, so arrival at D19 is checked within a 0.01 tolerance rather
			// than by equality.
			Assert.True(Vector3.Distance(Find("Player").transform.position, Find("D19").transform.position) < 0.01f);

			Run(ToWindowSeat);
			Assert.True(Vector3.Distance(Find("Player").transform.position, Find("F19").transform.position) < 0.01f);
			Run("click " + Buttons + "2 BehaviorButtonClicked 1", "wait 3", "click " + Buttons + "3 BehaviorButtonClicked 2", "wait 3");
			// Sitting and using button 3 do not finish the tutorial on their own; the menu loads
			// only after the final turn below.
			Assert.DoesNotContain("load scene: EG_Menu_Mobile", output);
			Run("axis HorizontalR 1", "wait 1", "axis HorizontalR 0", "wait 2");

			Assert.Equal(1, PlayerPrefs.GetInt("TutorialPlayed", 0));
			Assert.Contains("\"completed\":1", Record());
			Assert.Contains("load scene: EG_Menu_Mobile", output);
			Assert.Contains("Level_01/Base/Unlocked/Label_Description1: LEVEL 1", Screen);
			Assert.Contains("Point1: Radio_Active", Screen);
		}

		[Fact]
		public void InItalianStandingUpFromTheWindowSeatOffersSittingAgain()
		{
			// The language is saved before Start so the scene already reads it when it loads.
			PlayerPrefs.SetString("Language", "Italiano");
			PlayerPrefs.Save();
			Start("EG00_Tutorial_A320");
			Run(ToCrew.Concat(ToSeatRow).ToArray());
			Assert.Contains("BehaviorButton6/Text: DEPOSITA", Screen);

			Run(DropTheBag.Concat(ToWindowSeat).ToArray());
			Run("click " + Buttons + "2 BehaviorButtonClicked 1", "wait 3");
			Assert.Contains("BehaviorButton2/Text: ALZATI", Screen);
			Assert.Contains("BehaviorButton3/Text: ALLACCIA", Screen);

			Run("click " + Buttons + "2 BehaviorButtonClicked 1", "wait 3");
			Assert.Contains("TutorialTitleText: Sit down on your seat", Screen);
			Assert.Contains("BehaviorButton2/Text: SIEDITI", Screen);
			// Once standing, only one action button is offered.
			Assert.DoesNotContain("BehaviorButton3", Screen);
		}

		[Fact]
		public void LeavingFromThePauseMenuSavesTheRunAsNotCompleted()
		{
			Start("EG00_Tutorial_A320");
			Run("key Escape");
			// Pausing sets timeScale to 0, and a second Escape restores it to 1.
			Assert.Equal(0f, Time.timeScale);
			Assert.Contains("PauseMenu/Panel/MenuButton/Text: MENU", Screen);
			Run("key Escape");
			Assert.Equal(1f, Time.timeScale);
			Assert.DoesNotContain("PauseMenu", Screen);

			Run("key Escape", "click Canvas/PauseMenu/Panel/MenuButton ReturnToMenu", "wait 2");
			Assert.Contains("\"completed\":0", Record());
			Assert.Contains("load scene: EG_Menu_Mobile", output);
			// Because the record says "completed":0, level 1 stays locked.
			Assert.Contains("Level_01/Base/Locked/Text: LOCKED", Screen);
		}
	}
}
