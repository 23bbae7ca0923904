// Level 3 (scene EG03_AFatalEncounter) from the menu: up from the seat at the collision, the way
// out by door 3R, the scrap behind door 3L, and the bag kept.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static EvacGameErrorManager;
using static EvacGame.Tests.Level1Tests;
using static Player.Scenes;

namespace EvacGame.Tests
{
	public class Level3Tests : GameTest
	{
		const string Luggage = "click " + Buttons + "6 BehaviorButtonClicked 5", Jump = "click " + Buttons + "7 BehaviorButtonClicked 6";

		static UserPassenger User { get { return GameObject.Find("MaleUser").GetComponent<UserPassenger>(); } }
		static Vector3 Place(string path) { return Find(path).transform.position; }

		void Walk(double seconds) { Run("axis Vertical 1", "wait " + seconds, "axis Vertical 0"); }
		void Turn(double seconds, int way = 1) { Run("axis HorizontalR " + way, "wait " + seconds, "axis HorizontalR 0"); }

		/// <summary>From the menu, up from 20C onto the left aisle, facing the front.</summary>
		void ToTheAisle()
		{
			StartLevel(3);
			Assert.Contains("load scene: EG03_AFatalEncounter", output);
			Run("wait 3", StandUp, "wait 2", "axis Horizontal 1", "wait 1.5", "axis Horizontal 0", "wait 1");
		}

		/// <summary>Up the left aisle to door 3, facing the front.</summary>
		void ToDoor3()
		{
			Walk(2.5);
			System.Console.WriteLine("DEBUG " + User.transform.position + " " + Clock + " " + string.Join(",", User.avaiableBehaviors.Select(b => b.Name + ":" + b.Target)));
		}

		[Fact]
		public void Probe()
		{
			ToTheAisle();
			ToDoor3();
			Turn(1);
			Walk(2.5);
			System.Console.WriteLine("DEBUG " + User.transform.position + " " + User.transform.rotation.eulerAngles + " " + User.chosenExit + " " + string.Join(",", User.avaiableBehaviors.Select(b => b.Name + ":" + b.Target)));
			Run("wait 4.5");
			System.Console.WriteLine("DEBUG " + User.transform.position + " " + User.transform.rotation.eulerAngles + " " + User.chosenExit + " " + string.Join(",", User.avaiableBehaviors.Select(b => b.Name + ":" + b.Target)));
			Turn(1);
			Walk(1);
			System.Console.WriteLine("DEBUG " + User.transform.position + " " + Screen.Contains(Buttons + "7/Text: JUMP"));
			Run(Jump, "wait 3");
			System.Console.WriteLine("DEBUG " + User.transform.position + " " + Place("3R/Slide/SlideEnd"));
			Walk(4);
			System.Console.WriteLine("DEBUG " + User.scenarioCompleted + " " + Clock);
			Run("wait 2");
			System.Console.WriteLine("DEBUG " + string.Join("|", output));
			Run("key Escape", "wait 2");
			System.Console.WriteLine("DEBUG " + Screen);
		}

		[Fact]
		public void Probe2()
		{
			ToTheAisle();
			ToDoor3();
			Turn(1, -1);
			System.Console.WriteLine("DEBUG " + User.transform.position + " " + User.transform.rotation.eulerAngles + " " + User.chosenExit + " " + string.Join(",", User.avaiableBehaviors.Select(b => b.Name + ":" + b.Target)));
			Walk(0);
			for (int i = 0; i < 14; i++) {
				Run("wait 0.5");
				System.Console.WriteLine("DEBUG2 " + i + " " + User.transform.position + " " + Find("Scrap").GetComponent<Animator>().GetBool("Scrap") + " " + Find("3L").GetComponent<Door>().open + Find("3L").GetComponent<Door>().opening + " " + Find("Fade").GetComponent<Image>().color.a + " " + Fatal(FatalErrorCause.DebrisDoor) + " " + User.currentLeafBehavior.Name + " " + User.chosenExit);
			}
			System.Console.WriteLine("DEBUG " + Screen);
			Run("touch began 500 500", "wait 1.5");
			System.Console.WriteLine("DEBUG " + Screen + Find("Fade").GetComponent<Image>().color.a + " " + Clock);
		}
	}
}
