/*
 * Abstract base for the ad providers. The constructor checks ids when RequiresArgs is true,
 * rejects null settings, and then calls setup followed by hookupCallbacks. Both are virtual calls
 * made from the base constructor, so they run before any derived constructor body and see only
 * derived field initializers. enforceValidity throws AdNotValidException whenever IsValid is
 * false.
 */
using System;
using System.Collections.Generic;

using NordeVex.Ads.Util;

namespace NordeVex.Ads.Interstitial {
	public abstract class IInterstitialAd {

		/// <summary>
		/// Static and read once from Unity's debug-build flag; subclasses use it for test devices
		/// and test-mode initialization.
		/// </summary>
		protected static bool m_is_debug = UnityEngine.Debug.isDebugBuild;
		protected bool m_is_valid;
		protected bool m_loading;

		public abstract bool IsValid { get; }
		public abstract bool IsSupported { get; }

		public bool IsLoading { get { return m_loading; } }

		protected abstract bool RequiresArgs { get; }

		/// <summary>
		/// Receives the show outcome and the item id that was passed to show.
		/// </summary>
		public Action<RewardInterstitialOutcome, string> onAdCompleted { get; set; }

		protected abstract void setup(Dictionary<string, object> settings, params string[] ids);
		protected abstract void hookupCallbacks();
		protected abstract void unhookCallbacks();

		public abstract bool show(string ad_id = null);
		public abstract bool isLoaded (string ad_id = null);
		public abstract void reload();

		public abstract void destroy();

		public IInterstitialAd(Dictionary<string, object> settings, params string[] ids) {

			// Check for null arguments if required.
			if (RequiresArgs) {
				if (ids == null || ids.Length == 0) {
					throw new ArgumentException(string.Format("{0} requires an ad id.", GetType().Name));
				}
			}

			if (settings == null) {
				throw new ArgumentNullException( "Settings cannot be null.");
			}

			// setup runs first because hookupCallbacks may depend on objects that setup creates,
			// such as the Admob interstitial.
			setup(settings, ids);
			hookupCallbacks();
		}


		protected void enforceValidity() {
			if (!IsValid) {
				throw new AdNotValidException("Ad is no longer valid.");
			}
		}
	}
}
