/*
 * Wraps the static AdColony SDK as an IInterstitialAd. setup configures the SDK from the four ids,
 * and the base constructor then subscribes this object to the SDK's static events. show uses the
 * reward zone when any ad_id is passed and the video zone otherwise. It keeps ad_id only when
 * showing succeeds, and onV4VCResult later reports that id to onAdCompleted and clears it. IsValid
 * is fixed at true, so enforceValidity never throws for this type.
 */
using System.Collections.Generic;
using System.Linq;

using NordeVex.Ads.Util;


namespace NordeVex.Ads.Interstitial {
	public class AdColonyInterstitial : IInterstitialAd {

		protected bool m_is_reward_ad;
		/// <summary>
		/// Item id from the last successful reward show; onV4VCResult passes it to onAdCompleted
		/// and then resets it to null.
		/// </summary>
		protected string m_reward_item_id;

		protected string m_video_zone_id;
		protected string m_reward_zone_id;

		public override bool IsValid {
			get {
				return true; // not sure how to determine this
			}
		}

		public override bool IsSupported {
			get {
				return true; // not sure how to determine this
			}
		}

		protected override bool RequiresArgs {
			get {
				return true;
			}
		}

		public AdColonyInterstitial(Dictionary<string, object> settings, params string[] ids) : base(settings, ids) {}

		protected override void setup (Dictionary<string, object> settings, params string[] ids) {
			// AdColony
			// 0: AppID
			// 1: AdID
			// 2: Video Zone ID
			// 3: Reward Zone ID
			m_video_zone_id = ids[2];
			// ids needs at least four entries, but the base constructor only checks that it is
			// non-empty, so a shorter array throws IndexOutOfRangeException here.
			m_reward_zone_id = ids[3];

			// Only non-null zone ids reach Configure; for example, ids {app, ad, "v", null}
			// configures the zones {"v"}.
			List<string> zones = new List<string>();
			if (ids[2] != null) {
				zones.Add(ids[2]);
			}

			if (ids[3] != null) {
				zones.Add(ids[3]);
			}

			AdColony.Configure(ids[0], ids[1], zones.ToArray());

			m_is_valid = true;
		}

		protected override void hookupCallbacks () {
			AdColony.OnAdAvailabilityChange += onAdAvailabilityChange;	
			AdColony.OnVideoStarted += onVideoStarted;			
			AdColony.OnVideoFinished += onVideoFinished;
			AdColony.OnV4VCResult += onV4VCResult;	
		}

		protected override void unhookCallbacks () {
			AdColony.OnAdAvailabilityChange -= onAdAvailabilityChange;	
			AdColony.OnVideoStarted -= onVideoStarted;			
			AdColony.OnVideoFinished -= onVideoFinished;
			AdColony.OnV4VCResult -= onV4VCResult;	
		}

		public override bool show(string ad_id = null) {
			enforceValidity();

			bool can_show = false;

			if (ad_id != null) {
				// The ad_id value is never used as a zone: it only selects the reward path, and
				// m_reward_zone_id is passed to isLoaded as its non-null flag. ShowV4VC runs only
				// when the availability check passes.
				can_show = isLoaded(m_reward_zone_id) && AdColony.ShowV4VC(false, m_reward_zone_id);
			} else {
				can_show = isLoaded() && AdColony.ShowVideoAd(m_video_zone_id);
			}

			if (can_show) {
				// Stored only on success, so a failed show leaves any pending reward id untouched.
				m_reward_item_id = ad_id;
			}

			return can_show;
		}

		/// <summary>
		/// ad_id works as a flag: any non-null value checks reward availability when a reward zone
		/// exists, and everything else checks the video zone.
		/// </summary>
		public override bool isLoaded (string ad_id = null) {

			if (ad_id != null && m_reward_zone_id != null) {

				return AdColony.IsV4VCAvailable(m_reward_zone_id);
			}

			return AdColony.IsVideoAvailable(m_video_zone_id);
		}

		public override void reload () {
			enforceValidity();
		}

		public override void destroy () {
			unhookCallbacks();

			m_reward_zone_id = null;
			m_video_zone_id = null;

			m_is_valid = false;
		}

		protected void onAdAvailabilityChange(bool available, string zone_id) {
		}

		protected void onVideoStarted() {
		}

		protected void onVideoFinished( bool ad_shown) {
		}

		/// <summary>
		/// currency and amount are ignored; the outcome is only SUCCESS or FAILURE.
		/// </summary>
		protected void onV4VCResult (bool success, string currency, int amount) {
			if (onAdCompleted != null) {
				if (success) {
					onAdCompleted(RewardInterstitialOutcome.SUCCESS, m_reward_item_id);
				} else {
					onAdCompleted(RewardInterstitialOutcome.FAILURE, m_reward_item_id);
				}
			}

			// Cleared even when no listener is attached, so a later result is never reported with
			// a stale id.
			m_reward_item_id = null;
		}
	}
}
