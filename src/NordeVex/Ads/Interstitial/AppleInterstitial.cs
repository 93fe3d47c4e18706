/*
 * Reports itself as unsupported and never loads or shows anything. setup leaves m_is_valid false,
 * show and isLoaded always return false, and reload and the callback hooks do nothing. destroy
 * only clears validity and the onAdCompleted listener.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NordeVex.Ads.Interstitial {
	// DOCS - https://developer.apple.com/library/ios/documentation/Xcode/Conceptual/iAD_Guide/Introduction/Introduction.html
	public class AppleInterstitial : IInterstitialAd {

		protected const string AUTO_REFRESH_ID = "auto-refresh";

		protected bool m_auto_refresh;

		public override bool IsValid {
			get {
				return m_is_valid;
			}
		}

		public override bool IsSupported {
			get {
				return false;
			}
		}

		/// <summary>
		/// Because this is false, the base constructor accepts a null or empty ids array for this
		/// type.
		/// </summary>
		protected override bool RequiresArgs {
			get {
				return false;
			}
		}

		public AppleInterstitial(Dictionary<string, object> settings, params string[] ids) : base(settings, ids) {}

		protected override void setup (Dictionary<string, object> settings, params string[] ids) {
			m_is_valid = false;
		}


		protected override void hookupCallbacks () {}
		protected override void unhookCallbacks () {}

		public override bool show(string ad_id = null) {
			return false;
		}

		public override bool isLoaded (string ad_id = null) {
			return false;
		}

		public override void reload () {}

		public override void destroy () {
			unhookCallbacks();
			m_is_valid = false;

			if (onAdCompleted != null) {
				onAdCompleted = null;
			}
		}

		private void onInterstitialWasLoaded() {

		}


	}
}
