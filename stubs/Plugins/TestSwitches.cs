// Stand-in switches for the service stand-ins (ads, billing): only test code sets them. By default a
// rewarded video is watched to the end and every purchase answers unpaid.
namespace Bounce.StandIns
{
	public enum RewardedVideoOutcome
	{
		Finished,
		Skipped,
		Failed
	}

	public static class TestSwitches
	{
		// How every rewarded video (Unity Ads, AdColony V4VC, incentivized Vungle) reports its end.
		public static RewardedVideoOutcome RewardedVideo = RewardedVideoOutcome.Finished;

		// When true, Prime31 IAP purchases succeed (paid) and non-consumables become owned.
		public static bool PurchasesPaid = false;
	}
}
