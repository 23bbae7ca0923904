// Set-up of scene EG_Menu_Mobile: the menu panels, their controls and the objects the menu
// scripts look up. Every panel starts closed; the menu manager opens the first one.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Player.Scenes;

namespace Player
{
	public static class MenuScene
	{
		public static void Build()
		{
			Add<EventSystem>("EventSystem");
			Add<AudioSource>("ButtonSound").clip = Resources.Load<AudioClip>("Sounds/Button");
			Add<PlayEffect>("ButtonSound");
			Make("Scene/Airport");
			MenuBackSceneManager backScene = Add<MenuBackSceneManager>("Scene");
			Picture("Fade");
			Add<FadeInOut>("Fade");

			Picture("GUI/QualityWarning/Base/Warning", "QualityWarning");
			Label("GUI/QualityWarning/Base/Text", "Lower the graphics quality if the game runs slowly.");
			Label("GUI/QualityWarning/Base/OkButton/Text", "OK");
			Label("GUI/QualityWarning/Base/SettingsButton/Text", "SETTINGS");

			Label("GUI/Main/PlayButton/Text", "PLAY");
			Label("GUI/Main/SettingsButton/Text", "SETTINGS");
			Label("GUI/Main/MoreGamesButton/Text", "MORE GAMES");
			Label("GUI/Main/NewsButton/Text", "READ MORE");

			Label("GUI/Settings/Base/ControlsButton/Text", "CONTROLS");
			Label("GUI/Settings/Base/GraphicsButton/Text", "GRAPHICS");
			Label("GUI/Settings/Base/AudioButton/Text", "AUDIO");
			Label("GUI/Settings/Base/AboutButton/Text", "ABOUT");
			Label("GUI/Settings/Base/TermsButton/Text", "TERMS");

			Label("GUI/Controls/Base/Title", "SENSITIVITY");
			Slider slider = Add<Slider>("GUI/Controls/Base/Slider", true);
			Label("GUI/Controls/Base/Perc", "50%");
			Picture("GUI/Controls/Base/Toggle_X", "Toggle_Deactive");
			Picture("GUI/Controls/Base/Toggle_Y", "Toggle_Deactive");

			Picture("GUI/Graphics/Base/Toggle_High", "Radio_Deactive");
			Picture("GUI/Graphics/Base/Toggle_Low", "Radio_Deactive");
			Picture("GUI/Audio/Base/Toggle_Enabled", "Radio_Deactive");
			Picture("GUI/Audio/Base/Toggle_Disabled", "Radio_Deactive");

			Label("GUI/About/Base/SiteButton/Text", "STUDIO SITE");
			Label("GUI/About/Base/FacebookButton/Text", "FACEBOOK");
			Label("GUI/About/Base/TwitterButton/Text", "TWITTER");
			Label("GUI/About/Base/YouTubeButton/Text", "YOUTUBE");
			Label("GUI/Terms/Base/Text", "Terms of use");

			Label("GUI/Levels/NewsButton/Text", "READ MORE");
			Make("GUI/Levels/LevelPanel", true);
			Label("GUI/Levels/LevelPanel/Level_00/Base/Unlocked/Label_Description1", "BOARDING TUTORIAL");
			for (int i = 1; i < 9; i++) {
				string card = "GUI/Levels/LevelPanel/Level_0" + i + "/Base/";
				Label(card + "Unlocked/Label_Description1", "LEVEL " + i);
				Label(card + "Unlocked/Label_Description2", "Not played yet");
				Label(card + "Unlocked/Label_BestScore", "BEST TIME");
				Label(card + "Unlocked/Label_Trophy", "MEDAL");
				Label(card + "Unlocked/Label_Score", string.Empty);
				Picture(card + "Unlocked/Badge");
				Label(card + "Locked/Text", "LOCKED");
			}
			for (int i = 0; i < 9; i++)
				Picture("GUI/Levels/PointsPanel/Point" + i, "Radio_Deactive");

			for (int i = 0; i < 7; i++)
				Picture("GUI/Loading/Base/Here" + i, "Here");
			Picture("GUI/Loading/Base/MapImage777", "MapImage777");
			Picture("GUI/Loading/Base/MapImage145", "MapImage145");
			Picture("GUI/Loading/Base/MapImage320", "MapImage320");
			Label("GUI/Loading/PlaneText", string.Empty);
			Label("GUI/Loading/Base/LevelDescriptionText", string.Empty);
			Label("GUI/Loading/LoadingText", "LOADING...");
			Label("GUI/Loading/TouchToStartButton/Text", "TOUCH TO START");

			Picture("GUI/AdsPanel/AdsImage");
			Label("GUI/AdsPanel/StoreButton/Text", "GET IT");
			Label("GUI/AdsPanel/BackButton/Text", "BACK");
			Add<SelfAdsManager>("GUI");

			MobileMenuManager manager = Add<MobileMenuManager>("MenuManager");
			manager.graphicsWarningMenu = Panel("GUI/QualityWarning");
			manager.mainMenu = Panel("GUI/Main");
			manager.settingsMenu = Panel("GUI/Settings");
			Panel("GUI/Controls");
			Panel("GUI/Graphics");
			Panel("GUI/Audio");
			Panel("GUI/About");
			manager.termsMenu = Panel("GUI/Terms");
			manager.levelMenu = Panel("GUI/Levels");
			manager.loadingMenu = Panel("GUI/Loading");
			Panel("GUI/AdsPanel");
			manager.myMenuBackSceneManager = backScene;
			slider.onValueChanged.AddListener(value => manager.SetSensitivity());
		}
	}
}
