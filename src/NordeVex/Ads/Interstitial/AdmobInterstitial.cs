/*
 * Wraps a GoogleMobileAds InterstitialAd. setup reads an optional keyword list and creates the ad
 * for ids[0] without loading it. Loading happens only in reload, which replaces the interstitial,
 * rehooks its events and calls LoadAd with the request from requestGoogleAd. m_consumed makes
 * isLoaded false once an ad is shown, until a load callback clears it. onAdClosed calls reload, so
 * each closed ad starts the next load. m_loading is true from reload until the load succeeds or
 * fails.
 */
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;

namespace NordeVex.Ads.Interstitial {

	// Tutorial Code here.
	// https://developers.google.com/admob/unity/interstitial?hl=en
	// Further reading here http://gamedev.stackexchange.com/a/105165
	// Very easy way to get things setup.
	public class AdmobInterstitial : IInterstitialAd {

		protected const string TEST_DEVICE_ID = "YOUR_TEST_DEVICE_ID";
		/// <summary>
		/// Settings key whose value must be a List&lt;object&gt; of keyword strings.
		/// </summary>
		protected const string KEYWORD_ID = "keywords";
		protected string m_ad_id;

		protected InterstitialAd m_interstitial;
		protected string[] m_keywords;

		/// <summary>
		/// True after show or destroy, and false after reload or either load callback; it stops one
		/// loaded ad from being shown twice.
		/// </summary>
		protected bool m_consumed;
		/// <summary>
		/// True from AdOpened until the reload triggered by AdClosed has run.
		/// </summary>
		protected bool m_showing;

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

		public AdmobInterstitial(Dictionary<string, object> settings, params string[] ids) : base(settings, ids) {
		}

		protected override void setup (Dictionary<string, object> settings, params string[] ids) {
			if (settings.ContainsKey(KEYWORD_ID)) {
				List<object> raw_keywords = settings[KEYWORD_ID] as List<object>;

				// This modifies the list stored in settings. Null, empty and non-string entries
				// are dropped; for example, {"rpg", "", 5} becomes {"rpg"}.
				raw_keywords.RemoveAll( o => {return string.IsNullOrEmpty(o as string);});

				m_keywords = new string[raw_keywords.Count];

				for (int i = 0; i < raw_keywords.Count; i++ ) {
					m_keywords[i] = raw_keywords[i] as string;
				}

			} else {

				m_keywords = new string[0];
			}
        
			// AdmobInterstitial
			// 0: AdID
			m_ad_id = ids[0];

			// Created but not loaded, so isLoaded stays false until reload has requested an ad and
			// it has arrived.
			m_interstitial = new InterstitialAd(m_ad_id);

			m_is_valid = true;
		}


		protected override void hookupCallbacks () {
			if (m_interstitial != null) {
				m_interstitial.AdLoaded += onAdLoaded;
				m_interstitial.AdFailedToLoad += onAdFailedToLoad;
				m_interstitial.AdOpened += onAdOpened;
				m_interstitial.AdClosing += onAdClosing;
				m_interstitial.AdClosed += onAdClosed;
				m_interstitial.AdLeftApplication += onAdLeftApplication;
			}
		}

		protected override void unhookCallbacks () {
			// reload calls this while the object is still valid, so handlers are removed from the
			// old interstitial before it is destroyed. After destroy, m_is_valid is false and the
			// block is skipped.
			if (IsValid && m_interstitial != null) {
				m_interstitial.AdLoaded -= onAdLoaded;
				m_interstitial.AdFailedToLoad -= onAdFailedToLoad;
				m_interstitial.AdOpened -= onAdOpened;
				m_interstitial.AdClosing -= onAdClosing;
				m_interstitial.AdClosed -= onAdClosed;
				m_interstitial.AdLeftApplication -= onAdLeftApplication;
			}
		}

		public override bool show(string ad_id = null) {
			enforceValidity();

			// Goes through isLoaded, so an ad already shown (m_consumed) is not shown again.
			if (isLoaded()) {
				m_interstitial.Show();
				m_consumed = true;
				return true;
			}
			return false;
		}

		public override bool isLoaded (string ad_id = null) {
			return m_interstitial != null && m_interstitial.IsLoaded() && !m_consumed;
		}

		public override void reload () {
			enforceValidity();

			m_loading = true;
			m_consumed = false;

			// The order matters: handlers move to the new interstitial before LoadAd, so its load
			// events reach onAdLoaded and onAdFailedToLoad.
			unhookCallbacks();

			m_interstitial.Destroy();
			m_interstitial = new InterstitialAd(m_ad_id);

			hookupCallbacks();

			m_interstitial.LoadAd( requestGoogleAd());
		}

		/// <summary>
		/// Debug builds add test devices. Every request gets "android" and "google", then the
		/// configured keywords in order.
		/// </summary>
		protected AdRequest requestGoogleAd() {

			AdRequest.Builder builder = new AdRequest.Builder();

			if (m_is_debug) {
				builder.AddTestDevice(TEST_DEVICE_ID);
				builder.AddTestDevice(AdRequest.TestDeviceSimulator);       // Simulator.
				builder.AddTestDevice("test");
			}

			AdRequest request = builder.Build();

			request.Keywords.Add("android");
			request.Keywords.Add("google");

			for (int i = 0; i < m_keywords.Length; i++) {
				request.Keywords.Add(m_keywords[i]);
			}

			return request;
		}

		public override void destroy () {
			unhookCallbacks();

			m_interstitial.Destroy();
			m_interstitial = null;
			m_consumed = true;
			m_ad_id = null;
			m_keywords = null;
			m_is_valid = false;

			if (onAdCompleted != null) {
				onAdCompleted = null;
			}
		}

		protected void onAdLeftApplication(object sender, EventArgs e) {}

		/// <summary>
		/// reload runs enforceValidity, so the closed event starts the next ad request only while
		/// the object is valid.
		/// </summary>
		protected void onAdClosed(object sender, EventArgs e) {
			reload();
			m_showing = false;
		}

		protected void onAdClosing(object sender, EventArgs e) {}
		protected void onAdOpened(object sender, EventArgs e) {
			m_showing = true;
		}

		protected void onAdFailedToLoad (object sender, AdFailedToLoadEventArgs e) {
			// A failed load also clears m_consumed, so afterwards isLoaded depends only on the
			// SDK's IsLoaded.
			m_consumed = false;
			m_loading = false;
		}

		protected void onAdLoaded (object sender, EventArgs e) {
			m_consumed = false;
			m_loading = false;
		}

	}
}
