// Stand-in for Unity's Social API. On the phone it reports to the platform's game service, which
// the player signs in to; that service is not rebuilt here, so a report is only written out.
using System;

namespace UnityEngine
{
	public static class Social
	{
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			EngineHost.Output("report progress: " + achievementID + " " + progress);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			EngineHost.Output("report score: " + board + " " + score);
		}
	}
}
