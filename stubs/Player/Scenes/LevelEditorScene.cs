// Set-up of scene LevelEditor, level 8: the editor's controls under "Editor", for each aircraft
// part a Broken and an OnFire toggle, the water time slider and the button that starts the mission.
using UnityEngine.EventSystems;
using static Player.Scenes;

namespace Player
{
	public static class LevelEditorScene
	{
		public static void Build()
		{
			Add<EventSystem>("EventSystem");
			foreach (string part in System.Enum.GetNames(typeof(ElevgenAircraftComponentType))) {
				Label("Editor/" + part + "/Text", part);
				Picture("Editor/" + part + "/Broken", "Toggle_Deactive");
				Label("Editor/" + part + "/Broken/Text", "BROKEN");
				Picture("Editor/" + part + "/OnFire", "Toggle_Deactive");
				Label("Editor/" + part + "/OnFire/Text", "ON FIRE");
			}
			Label("Editor/WaterTime/Text", "-");
			Label("Editor/StartButton/Text", "START");
			Add<ElevgenUI>("Editor", true);
		}
	}
}
