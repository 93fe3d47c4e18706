// Stand-in for the Vungle Unity plug-in: after each init an ad is cached on the next frame (the
// cached-ad event arrives then, as from the device, since src/ subscribes after init) and stays
// available; a played ad prints "[ads] ..." and reports started, viewed and ended at once. An
// incentivized ad is watched to the end unless a test has set
// Bounce.StandIns.TestSwitches.RewardedVideo otherwise (skipped or failed: reported as not watched).
using System;
using Bounce.StandIns;

public static class Vungle
{
	const double AD_DURATION = 15.0;

	public static event Action onAdStartedEvent;
	public static event Action onAdEndedEvent;
	public static event Action<double, double> onAdViewedEvent;
	public static event Action onCachedAdAvailableEvent;

	static bool s_ad_available;
	static bool s_sound_enabled = true;

	public static void init(string androidAppId, string iosAppId)
	{
		Console.WriteLine("[ads] vungle initialized (" + androidAppId + ")");
		PluginCallbackQueue.Post(() => {
			s_ad_available = true;
			if (onCachedAdAvailableEvent != null) {
				onCachedAdAvailableEvent();
			}
		});
	}

	public static void setSoundEnabled(bool isEnabled)
	{
		s_sound_enabled = isEnabled;
	}

	public static bool isAdvertAvailable()
	{
		return s_ad_available;
	}

	public static void playAd(bool incentivized, string user)
	{
		if (!s_ad_available) {
			Console.WriteLine("[ads] vungle ad not shown: none cached");
			return;
		}
		double watched = AD_DURATION;
		string sound = s_sound_enabled ? "sound on" : "sound off";
		if (incentivized) {
			RewardedVideoOutcome outcome = TestSwitches.RewardedVideo;
			if (outcome == RewardedVideoOutcome.Skipped) {
				watched = AD_DURATION / 3;
			} else if (outcome == RewardedVideoOutcome.Failed) {
				watched = 0;
			}
			Console.WriteLine("[ads] vungle rewarded video shown (" + sound + "): " + outcome.ToString().ToLowerInvariant());
		} else {
			Console.WriteLine("[ads] vungle video shown (" + sound + ")");
		}
		if (onAdStartedEvent != null) {
			onAdStartedEvent();
		}
		if (onAdViewedEvent != null) {
			onAdViewedEvent(watched, AD_DURATION);
		}
		if (onAdEndedEvent != null) {
			onAdEndedEvent();
		}
	}
}
