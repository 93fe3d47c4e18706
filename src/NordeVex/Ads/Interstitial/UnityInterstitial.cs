/*
 * Wraps the static Unity Ads Advertisement API. setup applies the optional "precache" and "debug"
 * settings globally and initializes the SDK with ids[0] only if it is not initialized yet. show
 * maps any non-empty ad_id to the "rewardedVideoZone" placement and remembers ad_id.
 * unityAdCallback turns the ShowResult into a RewardInterstitialOutcome, which rewardCallback
 * reports to onAdCompleted with that id before clearing it. No SDK events are subscribed, so the
 * hook methods are empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

using NordeVex.Ads.Util;

namespace NordeVex.Ads.Interstitial {

	// Tutorial Code here.
	// https://unity3d.com/learn/tutorials/topics/ads-z-documentation/unity-ads-implementation-guide?playlist=21385
	// Very easy way to get things setup.
	public class UnityInterstitial : IInterstitialAd {

		protected const string REWARD_VIDEO = "rewardedVideoZone";
		protected const string PRECACHE_ID = "precache";
		protected const string DEBUG_ID = "debug";

		protected string m_ad_id;
		/// <summary>
		/// Item id passed to show; it is reported with the result and then cleared.
		/// </summary>
		protected string m_return_item_id;

		protected bool m_allow_precache = true;
		protected bool m_pauses = true;

		public override bool IsValid {
			get {
				return m_is_valid;
			}
		}

		public override bool IsSupported {
			get {
				return Advertisement.isSupported;
			}
		}

		protected override bool RequiresArgs {
			get {
				return true;
			}
		}

		public UnityInterstitial(Dictionary<string, object> settings, params string[] ids) : base(settings, ids) {}

		protected override void setup (Dictionary<string, object> settings, params string[] ids) {

			if (settings.ContainsKey(PRECACHE_ID)) {
				// as bool? yields null for any value that is not a bool, so a string "false" falls
				// back to true.
				m_allow_precache = (settings[PRECACHE_ID] as bool?).GetValueOrDefault(true);
			} else {
				m_allow_precache = true;
			}

			Advertisement.DebugLevel debug_level;
			if (settings.ContainsKey(DEBUG_ID)) {
				try {
					// Parses an enum member name. A missing, non-string or unknown value throws,
					// and the catch falls back to NONE.
					debug_level = (Advertisement.DebugLevel)Enum.Parse(typeof(Advertisement.DebugLevel), settings[DEBUG_ID] as string);
				} catch {
					debug_level = Advertisement.DebugLevel.NONE;
				}


			} else {
				debug_level = Advertisement.DebugLevel.NONE;
			}

			// These are global SDK settings, so every instance shares them and the last one
			// constructed wins.
			Advertisement.allowPrecache = m_allow_precache;
			Advertisement.debugLevel = debug_level;

			// UnityAds
			// Stores the game with the supplied ID: the settings pass the game ID of
			// the platform the game runs on (Android or iOS) first.
			m_ad_id = ids[0];

			// A later instance skips initialization, so its ids[0] is only stored in m_ad_id.
			if (!Advertisement.isInitialized) {
				Advertisement.Initialize(m_ad_id, m_is_debug);
			}

			m_is_valid = true;
		}


		protected override void hookupCallbacks () {}
		protected override void unhookCallbacks () {}

		public override bool show(string ad_id = null) {
			enforceValidity();

			if (!string.IsNullOrEmpty(ad_id)) {
				m_return_item_id = ad_id;
			} else {
				m_return_item_id = null;
			}

			// For example, show("gem_pack") uses the rewardedVideoZone placement, while show("")
			// or show() passes null for the default placement.
			ad_id = m_return_item_id != null ? REWARD_VIDEO : null;

			if (isLoaded(ad_id)) {
				// The result arrives later through unityAdCallback, not through this return value.
				Advertisement.Show(ad_id, new ShowOptions(){ pause = m_pauses, resultCallback = unityAdCallback});
				return true;
			}

			return false;
		}

		public override bool isLoaded (string ad_id = null) {
			// Any non-empty id becomes REWARD_VIDEO, so isLoaded checks the same placement that
			// show will use.
			if (!string.IsNullOrEmpty(ad_id)) {
				ad_id = REWARD_VIDEO;
			} else {
				ad_id = null;
			}

			return Advertisement.isInitialized && Advertisement.isReady(ad_id);
		}

		public override void reload () {
			enforceValidity();
		}

		public override void destroy () {
			m_ad_id = null;
			m_is_valid = false;
			m_return_item_id = null;

			// After this, a result that is still pending is reported to no listener.
			if (onAdCompleted != null) {
				onAdCompleted = null;
			}
		}

		protected void unityAdCallback(ShowResult result) {
			switch (result)
			{
			case ShowResult.Failed:
				onAdFailedToShow();
				break;
			case ShowResult.Finished:
				onAdFinished();
				break;
			case ShowResult.Skipped:
				onAdSkipped();
				break;
			// Any other ShowResult is reported as a failure.
			default:
				onAdFailedToShow();
				break;
			}
		}


		protected void onAdFailedToShow() {
			rewardCallback(RewardInterstitialOutcome.FAILURE);
		}
		protected void onAdFinished() {
			rewardCallback(RewardInterstitialOutcome.SUCCESS);
		}
		protected void onAdSkipped() {
			rewardCallback(RewardInterstitialOutcome.SKIPPED);
		}


		protected void rewardCallback(RewardInterstitialOutcome outcome) {

			// Return the expectation the showAd function is looking for in
			// the callback argument
			if (onAdCompleted != null) {
				onAdCompleted(outcome, m_return_item_id);
			}

			// Cleared even when no listener exists, so the next show starts without an id.
			m_return_item_id = null;
		}
	}
}
