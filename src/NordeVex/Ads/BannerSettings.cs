/*
 * Holds the AdMob ids for each platform and tells DockyardBannerAd which banner providers it may
 * build.
 */
using NordeVex.Ads.Settings;
using UnityEngine;

namespace NordeVex.Ads
{
    public sealed class BannerSettings : IAdmobSettings, IIAdsSettings
    {
        public BannerSettings()
        {

        }

        #region IAdmobSettings implementation

        public bool HasAdmobSupport
        {
            get
            {
                // True when the id for the running platform is non-null; an empty string still
                // counts as support.
                return AdmobID != null;
            }
        }

        public string AdmobID
        {
            get
            {
                // iOS players use AdmobIOSID; every other platform, the editor included, uses
                // AdmobAndroidID.
                return Application.platform == RuntimePlatform.IPhonePlayer ? AdmobIOSID : AdmobAndroidID;
            }
        }

        public string AdmobAndroidID
        {
            get;
            set;
        }

        public string AdmobIOSID
        {
            get;
            set;
        }

        #endregion

        #region IIAdSettings implementation

        public bool HasAppleSupport
        {
            get
            {
                // Always false and the setter discards its value, so the iad entry is never built
                // from these settings.
                return false;
            }
            set
            {
            }
        }

        #endregion
    }
}
