/*
 * Result of a rewarded video: it failed, was skipped, or was completed.
 */
namespace NordeVex.Ads.Util {
	public enum RewardInterstitialOutcome {
		FAILURE,
		SKIPPED,
		SUCCESS
	}
}
