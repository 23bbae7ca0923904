// Set-up of scene EG_Test: the knowledge test's pages under TestGUI, each answer button an image
// whose sprite shows its state, and the objects the test manager looks up. Every page starts
// closed; the manager opens the first or second request page.
using UnityEngine;
using UnityEngine.EventSystems;
using static Player.Scenes;

namespace Player
{
	public static class KnowledgeTestScene
	{
		static readonly int[] optionCounts = { 5, 4, 5, 6, 6, 6, 5, 5, 5, 5, 5, 5 };

		public static void Build()
		{
			Add<EventSystem>("EventSystem");

			Label("TestGUI/Request_First/Base/Text", "Before you play, answer 12 questions.");
			Label("TestGUI/Request_First/Base/StartButton/Text", "START");
			Label("TestGUI/Request_Second/Base/Text", "Now you have played, answer the 12 questions again.");
			Label("TestGUI/Request_Second/Base/StartButton/Text", "START");
			for (int q = 1; q <= 12; q++) {
				string page = "TestGUI/Question_" + q + "/Base/";
				Label(page + "Title", "QUESTION " + q);
				for (int o = 0; o < optionCounts[q - 1]; o++)
					Picture(page + "Answer_" + (char)('A' + o), "Toggle_Deactive");
				Label(page + "NextButton/Text", "NEXT");
			}
			Label("TestGUI/Results/Base/ResultText", string.Empty);
			Label("TestGUI/Results/Base/MenuButton/Text", "MENU");
			Label("TestGUI/BlockNext/Text", "Tick at least one answer.");
			Label("TestGUI/Request_Exit/Base/Text", "Quit the test?");
			Label("TestGUI/Request_Exit/Base/ResumeButton/Text", "NO");
			Label("TestGUI/Request_Exit/Base/QuitButton/Text", "YES");

			EGKnowledgeTestManager manager = Add<EGKnowledgeTestManager>("TestManager");
			manager.requestFirst = Panel("TestGUI/Request_First");
			manager.requestSecond = Panel("TestGUI/Request_Second");
			for (int q = 1; q <= 12; q++)
				Panel("TestGUI/Question_" + q);
			Panel("TestGUI/Results");
		}
	}
}
