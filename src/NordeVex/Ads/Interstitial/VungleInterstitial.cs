using System;
using System.Collections.Generic;

using UnityEngine;

using NordeVex.Ads.Util;

namespace NordeVex.Ads.Interstitial {

	public class VungleInterstitial : IInterstitialAd {

		protected const string SOUND_ENABLED_ID = "sound-enabled";
		protected const string PERCENT_COMPLETE_ID = "percent-complete";

		protected string m_android_id;
		protected string m_ios_id;

		protected bool m_incentivized;
		protected bool m_sound_enabled;

		protected string m_reward_item_id;

		protected double m_required_percent = 1;

		public override bool IsValid {
			get {
				return m_is_valid;
			}
		}

		public override bool IsSupported {
			get {
				return true;
			}
		}

		protected override bool RequiresArgs {
			get {
				return true;
			}
		}

		public VungleInterstitial(Dictionary<string, object> settings, params string[] ids) : base(settings, ids) {}

		protected override void setup (Dictionary<string, object> settings, params string[] ids) {
			// VungleAds
			// 0: Android Game ID
			// 1: iOS Game ID
			if (ids.Length < 2) {
				throw new ArgumentException(string.Format("{0} requires 2 ad ids.", GetType().Name));
			}

			if (settings.ContainsKey(SOUND_ENABLED_ID)) {
				m_sound_enabled = (settings[SOUND_ENABLED_ID] as bool?).GetValueOrDefault(true);
			} else {
				m_sound_enabled = true;
			}

			if (settings.ContainsKey(PERCENT_COMPLETE_ID)) {
				m_required_percent = (settings[PERCENT_COMPLETE_ID] as double?).GetValueOrDefault(1.0);
			} else {
				m_required_percent = 1.0f;
			}

			m_required_percent = Mathf.Min(1.0f, (float)m_required_percent);


			m_android_id = ids[0];
			m_ios_id = ids[1];

			Vungle.init (m_android_id, m_ios_id);

			m_loading = true;
			m_is_valid = true;
		}

		protected override void hookupCallbacks () {
			// Subscribe to standard events
			Vungle.onAdStartedEvent += onAdStarted;
			Vungle.onAdEndedEvent += onAdEnded;
			Vungle.onAdViewedEvent += onAdViewed;
			Vungle.onCachedAdAvailableEvent += onCachedAdLoaded;
		}

		protected override void unhookCallbacks () {
			Vungle.onAdStartedEvent -= onAdStarted;
			Vungle.onAdEndedEvent -= onAdEnded;
			Vungle.onAdViewedEvent -= onAdViewed;
			Vungle.onCachedAdAvailableEvent -= onCachedAdLoaded;
		}


		/*
		It is recommended that the publisher plays an Incentivized SDK ad instead of a standard ad by default. 
		The user is always entitled to the reward when watching an Incentivized SDK ad, whether it is played to the 
		end or completed partially.
		*/
		public override bool show(string ad_id = null) {
			enforceValidity();

			if (!isLoaded()) {
				return false;
			}

			m_reward_item_id = ad_id;

			// Muting sound - bools
			Vungle.setSoundEnabled(m_sound_enabled);

			Vungle.playAd(m_reward_item_id != null, String.Empty);
			return true;
		}

		public override bool isLoaded (string ad_id = null) {
			// We can't check if an ad has an ID specifically in Vungle. They're just buckets.
			return !m_loading && Vungle.isAdvertAvailable();
		}

		public override void reload () {}

		public override void destroy () {
			unhookCallbacks();

			m_android_id = null;
			m_ios_id = null;
			m_is_valid = false;
			m_reward_item_id = null;
			if (onAdCompleted != null) {
				onAdCompleted = null;
			}
		}

		protected void onAdStarted() {
		}

		protected void onCachedAdLoaded() {
			m_loading = false;
		}

		protected void onAdViewed(double time_watched, double total_duration) {

			if (time_watched >= total_duration * m_required_percent) {
				rewardCallback(RewardInterstitialOutcome.SUCCESS);
			} else {
				rewardCallback(RewardInterstitialOutcome.SKIPPED);
			}
		}

		protected void onAdEnded() {
		}
		protected void rewardCallback(RewardInterstitialOutcome outcome) {

			if (onAdCompleted != null) {
				onAdCompleted(outcome, m_reward_item_id);
			}

			m_reward_item_id = null;
		}
	}
}
