// Stand-in for the AdColony Unity plug-in: Configure makes the given zones available (the
// availability events arrive on the next frame, as from the device); a video shown prints
// "[ads] ..." and its started / finished / V4VC-result events arrive on the next frame. A V4VC
// video succeeds unless a test has set Bounce.StandIns.TestSwitches.RewardedVideo otherwise.
using System;
using System.Collections.Generic;
using Bounce.StandIns;

public static class AdColony
{
	public static event Action<bool, string> OnAdAvailabilityChange;
	public static event Action OnVideoStarted;
	public static event Action<bool> OnVideoFinished;
	public static event Action<bool, string, int> OnV4VCResult;

	static readonly List<string> s_zones = new List<string>();

	public static void Configure(string appVersion, string appId, params string[] zoneIds)
	{
		Console.WriteLine("[ads] adcolony configured (" + appId + ", zones: " + string.Join(", ", zoneIds) + ")");
		foreach (string zone in zoneIds) {
			if (s_zones.Contains(zone)) {
				continue;
			}
			s_zones.Add(zone);
			PluginCallbackQueue.Post(() => {
				if (OnAdAvailabilityChange != null) {
					OnAdAvailabilityChange(true, zone);
				}
			});
		}
	}

	public static bool IsVideoAvailable(string zoneId)
	{
		return s_zones.Contains(zoneId);
	}

	public static bool IsV4VCAvailable(string zoneId)
	{
		return s_zones.Contains(zoneId);
	}

	public static bool ShowVideoAd(string zoneId)
	{
		if (!IsVideoAvailable(zoneId)) {
			return false;
		}
		Console.WriteLine("[ads] adcolony video shown (" + zoneId + ")");
		PluginCallbackQueue.Post(() => {
			if (OnVideoStarted != null) {
				OnVideoStarted();
			}
			if (OnVideoFinished != null) {
				OnVideoFinished(true);
			}
		});
		return true;
	}

	public static bool ShowV4VC(bool popup, string zoneId)
	{
		if (!IsV4VCAvailable(zoneId)) {
			return false;
		}
		RewardedVideoOutcome outcome = TestSwitches.RewardedVideo;
		bool success = outcome == RewardedVideoOutcome.Finished;
		Console.WriteLine("[ads] adcolony rewarded video shown (" + zoneId + "): " + outcome.ToString().ToLowerInvariant());
		PluginCallbackQueue.Post(() => {
			if (OnVideoStarted != null) {
				OnVideoStarted();
			}
			if (OnVideoFinished != null) {
				OnVideoFinished(outcome != RewardedVideoOutcome.Failed);
			}
			if (OnV4VCResult != null) {
				OnV4VCResult(success, "reward", success ? 1 : 0);
			}
		});
		return true;
	}
}
