// Level 5 (scene EG05_RejectedTakeOff): the rejected take-off, the luggagers and door 1R, from the menu.
using System.Linq;
using UnityEngine;
using Xunit;
using static EvacGameErrorManager;
using static EvacGame.Tests.Level1Tests;
using static Player.Scenes;

namespace EvacGame.Tests
{
	public class Level5Tests : GameTest
	{
		static UserPassenger User { get { return GameObject.Find("MaleUser").GetComponent<UserPassenger>(); } }

		void StartLevel5()
		{
			StartLevel(5);
			Assert.Contains("load scene: EG05_RejectedTakeOff", output);
		}

		[Fact]
		public void BeltedThroughTheRejectedTakeOffTheAircraftStops()
		{
			StartLevel5();
			Until(6);
			Run(Belt, "wait 2");
			Until(36);
			Assert.Null(GameObject.Find("B777"));
			Until(60);
			Assert.True(GameObject.Find("ERJ145_Prefab").GetComponent<Animator>().GetBool("TakeOffStarted"));
			Assert.Equal(0.8f, ShakeCamera.instance.Intensity);
			Until(66);
			Assert.Equal(0f, ShakeCamera.instance.Intensity);
			Assert.True(Find("ERJ145_Lights/FloorPathLights").activeSelf);
			Assert.Equal(0, EvacGameLogger.loggerInstance.fatalErrors.Sum());
			Assert.Contains(Buttons + "2/Text: STAND", Screen);
		}

		[Fact]
		public void NoBeltInTheRejectedTakeOffRewindsTo35()
		{
			StartLevel5();
			Until(57.9);
			Run("wait 0.5");
			Assert.Equal(1, Fatal(FatalErrorCause.NoSeatBeltTakeOff));
			Run("wait 10");
			Assert.Contains("GameOverText: During the take-off", Screen);
			Assert.Equal(35, Clock, 1);
			Assert.False(GameObject.Find("ERJ145_Prefab").GetComponent<Animator>().GetBool("TakeOffStarted"));
			Run("touch began 500 500", "wait 1.5", Belt, "wait 2");
			Until(66);
			Assert.Equal(1, Fatal(FatalErrorCause.NoSeatBeltTakeOff));
		}
	}
}
