// The main menu (scene EG_Menu_Mobile), run through the player.
using System;
using System.IO;
using Server;
using UnityEngine;
using Xunit;

namespace EvacGame.Tests
{
	public class MenuTests : GameTest
	{
		/// <summary>
		/// Path prefix of the controls settings panel, used in both the clicks and the screen
		/// checks.
		/// </summary>
		const string Controls = "GUI/Controls/Base/";

		void OpenSettings(string page)
		{
			// Two clicks from the main menu: the settings button, then the named page's button,
			// each naming through ShowMenu the panel it opens.
			Run("click GUI/Main/SettingsButton ShowMenu GUI/Settings", "click GUI/Settings/Base/" + page + "Button ShowMenu GUI/" + page);
		}

		/// <summary>
		/// Starts the menu scene so PlayerPrefs can be written, then saves them. Tests then call
		/// Start again so the next menu run begins from the stored values.
		/// </summary>
		void Prefs(Action set)
		{
			Start("EG_Menu_Mobile");
			set();
			PlayerPrefs.Save();
		}

		[Fact]
		public void QualityWarningShowsOnFirstStartOnly()
		{
			Start("EG_Menu_Mobile");
			// On the first start the quality warning is shown. After its Ok click, the main menu
			// is shown without it.
			Assert.Contains("GUI/QualityWarning/Base/Text", Screen);
			Run("click GUI/QualityWarning/Base/OkButton ShowMenu GUI/Main");
			Assert.Contains("GUI/Main/PlayButton", Screen);
			Assert.DoesNotContain("QualityWarning", Screen);

			// On the second start the warning stays hidden, so the Ok click's effect outlasts the
			// restart.
			Start("EG_Menu_Mobile");
			Assert.Contains("GUI/Main/PlayButton", Screen);
			Assert.DoesNotContain("QualityWarning", Screen);
		}

		[Fact]
		public void SettingsAreSetShownAndKeptAfterRestart()
		{
			// With English, subtitles start as Disabled. SubtitlesDefaultOnForOtherLanguages
			// checks that Italian turns them on.
			Environment.SetEnvironmentVariable("UNITY_LANGUAGE", "English");
			Prefs(() => PlayerPrefs.SetInt("GraphicsWarningShown", 1));
			Start("EG_Menu_Mobile");
			OpenSettings("Controls");
			Assert.Contains(Controls + "Perc: 50%", Screen);
			// The slider is set to 70, X is toggled once and Y twice, so after the restart X is
			// Active and Y is back to Deactive.
			Run("click " + Controls + "Slider set_value 70", "click " + Controls + "Toggle_X SetInvertHAxis", "click " + Controls + "Toggle_Y SetInvertVAxis", "click " + Controls + "Toggle_Y SetInvertVAxis");
			Assert.Contains(Controls + "Perc: 70%", Screen);
			Run("key Escape");
			Run("click GUI/Settings/Base/GraphicsButton ShowMenu GUI/Graphics");
			Assert.Contains("Toggle_High: Radio_Active", Screen);
			// SetQualityLevel 0 selects the Low radio, and Escape returns to the settings page.
			Run("click GUI/Graphics/Base/Toggle_Low SetQualityLevel 0", "key Escape");
			Run("click GUI/Settings/Base/AudioButton ShowMenu GUI/Audio");
			Assert.Contains("Toggle_Disabled: Radio_Active", Screen);
			Run("click GUI/Audio/Base/Toggle_Enabled SetSubtitles 1");

			// After a new start of the menu, every change made above is checked as kept.
			Start("EG_Menu_Mobile");
			OpenSettings("Controls");
			Assert.Contains(Controls + "Perc: 70%", Screen);
			Assert.Contains(Controls + "Toggle_X: Toggle_Active", Screen);
			Assert.Contains(Controls + "Toggle_Y: Toggle_Deactive", Screen);
			Run("key Escape", "click GUI/Settings/Base/GraphicsButton ShowMenu GUI/Graphics");
			Assert.Contains("Toggle_Low: Radio_Active", Screen);
			Run("key Escape", "click GUI/Settings/Base/AudioButton ShowMenu GUI/Audio");
			Assert.Contains("Toggle_Enabled: Radio_Active", Screen);
		}

		[Fact]
		public void SubtitlesDefaultOnForOtherLanguages()
		{
			Environment.SetEnvironmentVariable("UNITY_LANGUAGE", "Italian");
			Prefs(() => PlayerPrefs.SetInt("GraphicsWarningShown", 1));
			Start("EG_Menu_Mobile");
			OpenSettings("Audio");
			Assert.Contains("Toggle_Enabled: Radio_Active", Screen);
			// -1 is the fallback when the key is missing, so 1 shows the default was stored, not
			// merely shown.
			Assert.Equal(1, PlayerPrefs.GetInt("UseSubtitles", -1));
		}

		[Fact]
		public void LevelCardsFollowProgressAndPagesMove()
		{
			// Level 1 is marked gold with a best time of 125 s, which the card shows as 2m 05s (2
			// × 60 + 5).
			Prefs(() =>
			{
				PlayerPrefs.SetInt("GraphicsWarningShown", 1);
				PlayerPrefs.SetInt("TutorialPlayed", 1);
				PlayerPrefs.SetString("LV1BestScoreWings", "Gold");
				PlayerPrefs.SetInt("LV1BestTimeScore", 125);
			});
			Start("EG_Menu_Mobile");
			Run("click GUI/Main/PlayButton ShowMenu GUI/Levels");
			string levels = Screen;
			Assert.Contains("Level_01/Base/Unlocked/Label_Score: 2m 05s", levels);
			Assert.Contains("Level_01/Base/Unlocked/Badge: GoldMedal", levels);
			// With only level 1 finished, level 2 is unlocked and level 3 is locked.
			Assert.Contains("Level_02/Base/Unlocked/Label_Description1", levels);
			Assert.Contains("Level_03/Base/Locked/Text", levels);

			// A swipe from x 600 to x 400 moves the pages, after which Point2 is active and Point0
			// is not.
			Run("touch began 600 500", "touch moved 500 500", "touch ended 400 500", "wait 1");
			Assert.Contains("Point2: Radio_Active", Screen);
			Assert.Contains("Point0: Radio_Deactive", Screen);
			Run("click GUI/Levels/PointsPanel/Point5 GoToLevel 5", "wait 1");
			Assert.Contains("Point5: Radio_Active", Screen);
			// GoToLevel 5 makes Point5 active and puts the level panel at anchored x -1700, give
			// or take 1.
			Assert.Equal(-1700, ((RectTransform)Player.Scenes.Find("GUI/Levels/LevelPanel").transform).anchoredPosition.x, 1);
		}

		[Fact]
		public void TappingAnUnlockedLevelLoadsItAfterTheTouchPrompt()
		{
			Prefs(() =>
			{
				PlayerPrefs.SetInt("GraphicsWarningShown", 1);
				PlayerPrefs.SetInt("TutorialPlayed", 1);
			});
			Start("EG_Menu_Mobile");
			Run("click GUI/Main/PlayButton ShowMenu GUI/Levels", "click GUI/Levels/PointsPanel/Point1 GoToLevel 1", "wait 1");
			// The level 1 card is tapped, and the touch that follows moves only 5 px before it
			// ends.
			Run("click GUI/Levels/LevelPanel/Level_01/Base/Unlocked TouchLevel 1", "touch began 500 500", "touch ended 505 500", "wait 1");
			Assert.Contains("GUI/Loading/PlaneText: BOEING 777", Screen);
			Assert.Contains("Here1: Here", Screen);
			// The touch-to-start button turns on and off: its state flips within 0.5 s. If it was
			// shown at first, another 0.5 s brings it back, so the click always lands while it is
			// shown.
			bool shown = Screen.Contains("TouchToStartButton");
			Run("wait 0.5");
			Assert.NotEqual(shown, Screen.Contains("TouchToStartButton"));
			// The level scene is not loaded until ContinueToScene is clicked.
			Assert.DoesNotContain("load scene: EG01_Overrun_777", output);
			if (shown)
				Run("wait 0.5");
			Run("click GUI/Loading/TouchToStartButton ContinueToScene", "wait 1");
			Assert.Contains("load scene: EG01_Overrun_777", output);
		}

		[Fact]
		public void BackKeyWalksBackAndQuitsFromMain()
		{
			Prefs(() => PlayerPrefs.SetInt("GraphicsWarningShown", 1));
			Start("EG_Menu_Mobile");
			OpenSettings("About");
			// Escape goes back one step at a time, from About to Settings to Main. Only from Main
			// does it quit.
			Run("key Escape");
			Assert.Contains("GUI/Settings/Base/AboutButton", Screen);
			Run("key Escape");
			Assert.Contains("GUI/Main/PlayButton", Screen);
			Assert.DoesNotContain("quit", output);
			Run("key Escape");
			Assert.Contains("quit", output);
		}

		[Fact]
		public void NewsButtonOpensTheStoreWhenTheServerAnswers()
		{
			Prefs(() =>
			{
				PlayerPrefs.SetInt("GraphicsWarningShown", 1);
				PlayerPrefs.SetInt("TutorialPlayed", 1);
				PlayerPrefs.SetString("LV1BestScoreWings", "Gold");
			});
			// UNITY_HOSTS sends the ads host to port 1 on the loopback address, where nothing
			// answers, so no news button appears.
			Environment.SetEnvironmentVariable("UNITY_HOSTS", "ads.example=127.0.0.1:1");
			Start("EG_Menu_Mobile");
			Run("wait 1");
			Assert.DoesNotContain("NewsButton", Screen);

			using (StandInServer server = new StandInServer(0, Path.Combine(data, "server")))
			{
				Environment.SetEnvironmentVariable("UNITY_HOSTS", "ads.example=127.0.0.1:" + server.Port);
				Start("EG_Menu_Mobile");
				Run("wait 0.5");
				// The news button's text first reads GREAT NEWS FROM and changes to READ MORE
				// within 2.1 s more.
				Assert.Contains("GUI/Main/NewsButton/Text: GREAT NEWS FROM", Screen);
				Run("wait 2.1");
				Assert.Contains("GUI/Main/NewsButton/Text: READ MORE", Screen);
				// OpenStore writes the store address to the output and leaves the main menu
				// showing.
				Run("click GUI/Main/NewsButton ShowMenu GUI/AdsPanel", "click GUI/AdsPanel/StoreButton OpenStore");
				Assert.Contains("open url: https://play.example/store/apps/details?id=com.example.otherapp", output);
				Assert.Contains("GUI/Main/PlayButton", Screen);
			}
		}

		[Fact]
		public void KeptRecordsArePostedAtMenuStartAndKeptWhileTheServerIsDown()
		{
			Prefs(() => PlayerPrefs.SetInt("GraphicsWarningShown", 1));
			JSONObject record = new JSONObject(JSONObject.Type.OBJECT);
			record.AddField("Score", 42);
			// The record is saved before the menu starts, so it is kept as one file under
			// Records/KnowledgeTest.
			DBManager.saveData("KnowledgeTest", record);
			string kept = Path.Combine(data, "Records", "KnowledgeTest");

			// With the data host unreachable, the file is still there after start.
			Environment.SetEnvironmentVariable("UNITY_HOSTS", "data.example=127.0.0.1:1");
			Start("EG_Menu_Mobile");
			Run("wait 0.5");
			Assert.Single(Directory.GetFiles(kept));

			using (StandInServer server = new StandInServer(0, Path.Combine(data, "server")))
			{
				// With the server up, the menu start posts the kept record. The directory is then
				// empty, and the server's jsonl file holds the record as one JSON line.
				Environment.SetEnvironmentVariable("UNITY_HOSTS", "data.example=127.0.0.1:" + server.Port);
				Start("EG_Menu_Mobile");
				Run("wait 0.5");
			}
			Assert.Empty(Directory.GetFiles(kept));
			Assert.Equal("{\"Score\":42}\n", File.ReadAllText(Path.Combine(data, "server", "KnowledgeTest.jsonl")));
		}

		[Fact]
		public void ExternalLinksOpenTheirAddresses()
		{
			Prefs(() => PlayerPrefs.SetInt("GraphicsWarningShown", 1));
			Start("EG_Menu_Mobile");
			Run("click GUI/Main/MoreGamesButton OpenMoreGames");
			OpenSettings("About");
			Run("click GUI/About/Base/SiteButton OpenSite", "click GUI/About/Base/FacebookButton OpenFacebook", "click GUI/About/Base/TwitterButton OpenTwitter", "click GUI/About/Base/YouTubeButton OpenYouTube");
			// Only output lines starting with "open url: " are kept, with that 10-character prefix
			// cut off. The list must match the click order exactly.
			Assert.Equal(new[] { "http://studio.example/apps/", "http://studio.example/", "https://www.facebook.com/examplestudio/", "https://twitter.com/ExampleStudio", "https://www.youtube.com/user/ExampleStudio" },
				output.FindAll(l => l.StartsWith("open url: ")).ConvertAll(l => l.Substring(10)));
		}
	}
}
