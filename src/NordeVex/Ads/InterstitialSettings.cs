/*
 * Holds per-platform ad ids for each provider interface. The combined properties select the iOS
 * values when running as IPhonePlayer and the Android values on every other platform. The
 * Has*Support properties derive whether a provider is available from those selected ids. Vungle is
 * the exception: it keeps both ids and counts as supported if either one is set.
 */
using UnityEngine;

using NordeVex.Ads.Interstitial;
using NordeVex.Ads.Settings;

namespace NordeVex.Ads {
	public class InterstitialSettings : IAdColonySettings, IAdmobSettings, IIAdsSettings, IUnityAdsSettings, IVungleAdsSettings {
		public InterstitialSettings()
		{
		}

		public InterstitialSettings clone()
		{
			// MemberwiseClone is shallow, so the AdColony id arrays are shared between the clone
			// and the original.
			return (InterstitialSettings)MemberwiseClone();
		}

		public bool HasAdmobSupport {
			get {
				return AdmobID != null;
			}
		}

		public bool HasAppleSupport {
			get {
				return false;
			}
			// The assigned value is discarded; the getter stays false.
			set {
				// No where near ready for this yet.
			}
		}

		public bool HasUnitySupport {
			get {
				return UnityGameID != null;
			}
		}

		public bool HasVungleSupport {
			get {
				// Not filtered by platform, so setting only the iOS id still reports support on
				// Android.
				return VungleAndroidID != null || VungleIOSID != null;
			}
		}

		public bool HasAdColonySupport {
			get {
				// We need 4 ids for AdColony. So, check that many.
				return AdColonyIDs != null && AdColonyIDs.Length == 4;
			}
		}

		public string AdmobID {
			get {
				// For example, in the Editor or on Android this returns AdmobAndroidID.
				return Application.platform == RuntimePlatform.IPhonePlayer ? AdmobIOSID : AdmobAndroidID;
			}
		}

		public string AdmobAndroidID {
			protected get;
			set;
		}

		public string AdmobIOSID {
			protected get;
			set;
		}


		public string UnityGameID {
			get {
				return Application.platform == RuntimePlatform.IPhonePlayer ? UnityIOSGameID : UnityAndroidGameID;
			}
		}

		public string UnityAndroidGameID {
			protected get;
			set;
		}

		public string UnityIOSGameID {
			protected get;
			set;
		}

		public string VungleAndroidID {get;  set;}
		public string VungleIOSID {get;  set;}

		public string[] AdColonyIDs {
			get {
				return Application.platform == RuntimePlatform.IPhonePlayer ? AdColonyIOSIDs : AdColonyAndroidIDs;
			}
		}
		public string[] AdColonyAndroidIDs {get;  set;}
		public string[] AdColonyIOSIDs {get;  set;}
	}
}
