// Set-up of scene EG_Debriefing_Mobile, loaded when a level is completed: under the debriefing's
// object, the error page (each error with its count and penalty, the play and penalty times), the
// score page (the time score and medal, whose animator plays the trophy) and the rating page. The
// level's logger comes along with the load.
using UnityEngine;
using UnityEngine.EventSystems;
using static Player.Scenes;

namespace Player
{
	public static class DebriefingScene
	{
		public static void Build()
		{
			Add<EventSystem>("EventSystem");
			Picture("Fade");
			Add<FadeInOut>("Fade");

			const string errors = "Debriefing/ErrorDebriefing/Base/";
			Label(errors + "Title", "YOUR ERRORS");
			foreach (string column in new[] { "ErrorDescriptionText", "ErrorMultiplierText", "ErrorPenaltyText" })
				Label(errors + "Scroll/Viewport/Content/" + column, string.Empty);
			Label(errors + "EvacuationTimeLabel", "EVACUATION TIME");
			Label(errors + "EvacuationTime", string.Empty);
			Label(errors + "PenaltyTimeLabel", "PENALTY TIME");
			Label(errors + "PenaltyTime", string.Empty);
			Label(errors + "ForwardButton/Text", "NEXT");

			const string score = "Debriefing/ScoreDebriefing/Base/";
			Label(score + "Title", "TIME SCORE");
			Label(score + "TimeScore", string.Empty);
			Picture(score + "Trophy");
			Label(score + "TrophyLabelNone", "NO MEDAL");
			Label(score + "ReplayButton/Text", "REPLAY");
			Label(score + "ForwardButton/Text", "CONTINUE");
			Make("Debriefing/Rating", true);

			Add<AudioSource>("Debriefing", true).clip = Resources.Load<AudioClip>("Sounds/Debriefing");
			Add<EvacGameDebriefingMobile>("Debriefing").scoreAnimator = Add<Animator>("Debriefing/ScoreDebriefing");
		}
	}
}
