/*
 * Wraps an ordered list of banner providers and falls back along it when the current one cannot
 * show. The constructor reads the banner settings, so DockyardAdSettings.init must have finished
 * first. It builds one IBannerAd for each ordering entry that BannerSettings supports, then
 * requests the first usable one. m_ad_index is the shared cursor: request moves it to the first
 * valid, supported provider and starts that provider's load. show and tryShowNext move it past
 * providers that are neither loaded nor loading, and hide resets it after hiding them all.
 */
using System;
using System.Collections.Generic;
using NordeVex.Ads.Util;
using UnityEngine;

namespace NordeVex.Ads
{
    public class DockyardBannerAd
    {
        protected Banner.IBannerAd[] m_ad_options;
        protected int m_ad_index;

        protected BannerPosition m_position;

        public DockyardBannerAd(BannerSettings ad_id_details, BannerPosition position)
        {
            if (ad_id_details == null)
            {
                throw new System.ArgumentNullException("Ad ID Details cannot be null.");
            }

            m_position = position;

            Dictionary<string, object> settings = DockyardAdSettings.getBannerSettings();

            List<Banner.IBannerAd> options = new List<Banner.IBannerAd>();

            // Provider keys in order of preference. A missing key throws from the indexer, and a
            // value that is not a list throws AdNotValidException.
            List<object> ordering = settings["ordering"] as List<object>;
            if (ordering == null)
            {
                throw new AdNotValidException("No ad orders could be found.");
            }
            string id = null;
            for (int i = 0; i < ordering.Count; i++)
            {
                id = ordering[i] as string;
                // Non-string entries are skipped. Keys are lowercased, so ADMOB and admob both
                // match. Unknown or unsupported keys add nothing, and a key listed twice builds
                // two instances.
                if (id == null)
                {
                    continue;
                }
                id = id.ToLower();
                if (ad_id_details.HasAppleSupport && id.Equals(DockyardAdSettings.IAD_ADS_ID))
                {
                    // The provider's own section is passed as its settings. A missing section
                    // throws from the indexer; one that is not an object passes null, which the
                    // IBannerAd constructor rejects.
                    options.Add(new Banner.AppleBanner(settings[DockyardAdSettings.IAD_ADS_ID] as Dictionary<string, object>, position));
                }
                else if (ad_id_details.HasAdmobSupport && id.Equals(DockyardAdSettings.ADMOB_ADS_ID))
                {
                    options.Add(new Banner.AdmobBanner(settings[DockyardAdSettings.ADMOB_ADS_ID] as Dictionary<string, object>, position, ad_id_details.AdmobID));
                }
            }

            m_ad_options = options.ToArray();
            options.Clear();
            options = null;

            // Reached when no ordering entry matched a supported provider.
            if (m_ad_options == null || m_ad_options.Length == 0)
            {
                throw new MissingFieldException("No ads were able to be initialized. Did you pass valid ad details?");
            }

            request();
        }

        protected bool IsIndexValid
        {
            get
            {
                return (m_ad_options != null && m_ad_index >= 0 && m_ad_index < m_ad_options.Length);
            }
        }

        public bool IsReady
        {
            get
            {
                // Requires a valid index and a loaded ad; unlike the interstitial wrapper,
                // validity and support are not rechecked here.
                return (IsIndexValid && CurrentAd.isLoaded());
            }
        }

        protected Banner.IBannerAd CurrentAd
        {
            get
            {
                // Callers check IsIndexValid first, because an out-of-range index throws
                // IndexOutOfRangeException.
                return m_ad_options[m_ad_index];
            }
        }

        public Vector2 Size
        {
            get;
            protected set;
        }

        /// <summary>
        /// With three providers where the first is invalid, the loop stops at index 1, and that
        /// provider is reloaded only if it is neither loaded nor loading. When none qualifies, the
        /// index stays at Length and nothing loads.
        /// </summary>
        protected void request()
        {
            m_ad_index = 0;

            while(IsIndexValid && (!CurrentAd.IsValid || !CurrentAd.IsSupported))
            {
                m_ad_index++;
            }

            if (!IsIndexValid)
            {
                return;
            }

            if(!CurrentAd.isLoaded() && !CurrentAd.IsLoading)
            {
                CurrentAd.reload();
            }
        }

        /// <summary>
        /// Recursively moves to the next index, skipping any provider that is neither loaded nor
        /// loading, and gives false once past the end. A provider that is still loading is shown
        /// anyway and its size recorded. Validity and support are not checked for these later
        /// providers.
        /// </summary>
        protected bool tryShowNext()
        {
            m_ad_index++;

            if (!IsIndexValid)
            {
                return false;
            }

            if (!CurrentAd.isLoaded() && !CurrentAd.IsLoading)
            {
                return tryShowNext();
            }
            CurrentAd.show();
            Size = CurrentAd.Size;
            return true;
        }

        public bool show()
        {
            bool success = false;

            // The current provider is shown directly if it is loaded or loading; otherwise the
            // search continues from the next index.
            if (IsIndexValid && CurrentAd.IsSupported && CurrentAd.IsValid)
            {
                if (!CurrentAd.isLoaded() && !CurrentAd.IsLoading)
                {
                   success = tryShowNext();
                }
                else
                {
                    CurrentAd.show();
                    success = true;
                    Size = CurrentAd.Size;
                }
            }
            else
            {
                success = tryShowNext();
            }

            // On failure the cursor goes back to the first usable provider and starts its load, so
            // a later show can succeed.
            if (!success)
            {
                request();
            }
            return success;
        }

        /// <summary>
        /// Hides every provider, not only the one shown, then requests again from the start.
        /// </summary>
        public void hide()
        {
            m_ad_index = 0;

            for (int i = 0; i < m_ad_options.Length; i++)
            {
                m_ad_options[i].hide();
            }
            request();
        }
    }
}
