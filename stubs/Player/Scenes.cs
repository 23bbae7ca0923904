// The scene set-ups the host knows, by scene name, and the helpers they build objects with.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static class Scenes
	{
		static readonly Dictionary<string, Action> setUps = new Dictionary<string, Action>
		{
			{ "EG_Menu_Mobile", MenuScene.Build },
			{ "EG_Test", KnowledgeTestScene.Build },
			{ "EG00_Tutorial_A320", TutorialScene.Build },
			{ "EG01_Overrun_777", Level1Scene.Build },
			{ "EG_Debriefing_Mobile", DebriefingScene.Build },
			{ "AirbusA320", AirbusA320Scene.Build },
			{ "Airport", TerrainScene.Build },
			{ "River", TerrainScene.Build },
			{ "LevelEditor", LevelEditorScene.Build },
			{ "EG02_UnplannedDitching_A320", Level2Scene.Build },
			{ "EG05_RejectedTakeOff", Level5Scene.Build },
			{ "EG04_Survivor", Level4Scene.Build },
			{ "EG03_AFatalEncounter", Level3Scene.Build },
			{ "EG06_CabinSmoke", Level6Scene.Build },
		};

		public static bool SetUp(string scene)
		{
			if (!setUps.TryGetValue(scene, out Action build))
				return false;
			build();
			return true;
		}

		/// <summary>The object at the path from a root, active or not; null when there is none.</summary>
		public static GameObject Find(string path)
		{
			Transform t = null;
			foreach (string part in path.Split('/'))
			{
				t = Child(t, part);
				if (t == null)
					return null;
			}
			return t.gameObject;
		}

		static Transform Child(Transform parent, string name)
		{
			return parent == null
				? EngineHost.AllObjects().FirstOrDefault(go => go.transform.parent == null && go.name == name)?.transform
				: parent.Find(name);
		}

		/// <summary>The object at "A/B/C", made with any missing parents; a UI object when ui is set.</summary>
		public static GameObject Make(string path, bool ui = false)
		{
			Transform parent = null;
			foreach (string part in path.Split('/'))
			{
				Transform next = Child(parent, part);
				if (next == null)
				{
					next = (ui ? new GameObject(part, typeof(RectTransform)) : new GameObject(part)).transform;
					next.SetParent(parent, false);
				}
				parent = next;
			}
			return parent.gameObject;
		}

		public static T Add<T>(string path, bool ui = false) where T : Component
		{
			return Make(path, ui).AddComponent<T>();
		}

		public static Text Label(string path, string text)
		{
			Text label = Add<Text>(path, true);
			label.text = text;
			return label;
		}

		/// <summary>An image whose art is a blank placeholder named after it.</summary>
		public static Image Picture(string path, string sprite = null)
		{
			Image image = Add<Image>(path, true);
			if (sprite != null)
				image.sprite = Resources.Load<Sprite>(sprite);
			return image;
		}

		public static GameObject Hidden(string path, bool ui = true)
		{
			GameObject go = Make(path, ui);
			go.SetActive(false);
			return go;
		}

		/// <summary>A menu panel, closed until a script opens it.</summary>
		public static MobileMenu Panel(string path)
		{
			return Hidden(path).AddComponent<MobileMenu>();
		}

		/// <summary>The on-screen controls every user control script finds: the behaviour buttons,
		/// the sticks and the pause menu, wired to the script.</summary>
		public static void ControlsPanel(UserControls controls)
		{
			Add<RectMask2D>("Canvas/BehaviorPanel/PanelWithBehaviorButtons", true);
			for (int i = 1; i <= 9; i++) {
				string button = "Canvas/BehaviorPanel/PanelWithBehaviorButtons/BehaviorButton" + i;
				Label(button + "/Text", string.Empty);
				Picture(button + "/Image");
			}
			controls.moveStickEnabler = Add<StickEnabler>("Canvas/MoveStick", true);
			Picture("Canvas/MoveStick", "MoveStick");
			controls.moveStickAreaEnabler = Add<StickEnabler>("Canvas/MoveStickArea", true);
			Picture("Canvas/MoveStickArea");
			controls.myPauseButton = Add<Button>("Canvas/PauseButton", true);
			Picture("Canvas/PauseButton", "Pause");
			PausePanel pausePanel = Add<PausePanel>("Canvas/PauseMenu", true);
			pausePanel.panel = Hidden("Canvas/PauseMenu/Panel");
			Label("Canvas/PauseMenu/Panel/ResumeButton/Text", "RESUME");
			Label("Canvas/PauseMenu/Panel/MenuButton/Text", "MENU");
			controls.myPausePanel = pausePanel;
			pausePanel.userControls = controls;
		}

		/// <summary>A level's controls and the UI its scripts find: the subtitle, the error manager's
		/// message panel and blood panel, and the behaviour icons.</summary>
		public static void LevelControls(EvacGameUserControlsNew controls)
		{
			ControlsPanel(controls);
			Label("Canvas/SubtitleText", string.Empty).gameObject.AddComponent<SubtitleManager>();
			Picture("Canvas/MessageTextPanel");
			Label("Canvas/MessageTextPanel/GameOverText", string.Empty);
			Picture("Canvas/MessageTextPanel/Image");
			Label("Canvas/MessageTextPanel/TouchToContinue", "Touch the screen to continue");
			Picture("Canvas/BloodPanel");
			controls.frontBackMovementLayerMask = 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Person");
			controls.sideMovementLayerMask = controls.frontBackMovementLayerMask;
			controls.luggageTexture = Icon("Luggage");
			controls.moveRightTexture = Icon("MoveRight");
			controls.moveLeftTexture = Icon("MoveLeft");
			controls.fastenSeatBeltsTexture = Icon("SeatBeltFasten");
			controls.sitDownTexture = Icon("SitDown");
			controls.standUpTexture = Icon("StandUp");
			controls.bendDownTexture = Icon("BendDown");
			controls.riseTexture = Icon("Rise");
			controls.exitTexture = Icon("GoExit");
			controls.jumpTexture = Icon("Slide");
			controls.unfastenSeatBeltsTexture = Icon("SeatBeltUnfasten");
			controls.braceTexture = Icon("SeatBrace");
			controls.noLuggageTexture = Icon("NoLuggage");
			controls.seatOnRaftTexture = Icon("SeatOnRaft");
			controls.lifeVestTexture = Icon("LifeVest");
			controls.oxygenMaskTexture = Icon("OxygenMask");
		}

		static Sprite Icon(string name) { return Resources.Load<Sprite>("GUI/BehaviorSprites/" + name); }
	}
}
