// Stand-in for Unity Ads (UnityEngine.Advertisements): supported everywhere, ready once initialized;
// a video shown prints "[ads] ..." and reports its result on the next frame, when it has played. A rewarded video (a zone given)
// finishes unless a test has set Bounce.StandIns.TestSwitches.RewardedVideo otherwise.
using System;
using Bounce.StandIns;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public bool pause { get; set; }
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public enum DebugLevel
		{
			NONE,
			ERROR,
			WARNING,
			INFO,
			DEBUG
		}

		public static bool isSupported
		{
			get { return true; }
		}

		public static bool isInitialized { get; private set; }

		public static bool allowPrecache { get; set; }

		public static DebugLevel debugLevel { get; set; }

		public static void Initialize(string appId, bool testMode)
		{
			isInitialized = true;
			Console.WriteLine("[ads] unity ads initialized (" + appId + (testMode ? ", test mode" : "") + ")");
		}

		public static bool isReady(string zoneId)
		{
			return isInitialized;
		}

		public static void Show(string zoneId, ShowOptions options)
		{
			ShowResult result = ShowResult.Finished;
			if (!isInitialized) {
				result = ShowResult.Failed;
				Console.WriteLine("[ads] unity ads video not shown: not initialized");
			} else if (zoneId != null) {
				RewardedVideoOutcome outcome = TestSwitches.RewardedVideo;
				if (outcome == RewardedVideoOutcome.Skipped) {
					result = ShowResult.Skipped;
				} else if (outcome == RewardedVideoOutcome.Failed) {
					result = ShowResult.Failed;
				}
				Console.WriteLine("[ads] unity ads rewarded video shown (" + zoneId + "): " + result.ToString().ToLowerInvariant());
			} else {
				Console.WriteLine("[ads] unity ads video shown");
			}
			if (options != null && options.resultCallback != null) {
				PluginCallbackQueue.Post(() => options.resultCallback(result));
			}
		}
	}
}
