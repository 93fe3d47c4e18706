/*
 * Wraps an ordered list of interstitial providers, used for plain interstitials and, when a reward
 * callback is given, for reward ads. The constructor takes the reward or interstitial section from
 * DockyardAdSettings and builds one IInterstitialAd for each ordering entry that
 * InterstitialSettings enables. It then requests the first usable provider and, for reward ads,
 * subscribes to each provider's completion event. show asks the current provider and then later
 * ones until one reports success. It always calls request afterwards, so the first usable provider
 * is reloaded for the next show. destroy releases every provider and leaves the instance unusable.
 */
using System;
using System.Collections.Generic;
using NordeVex.Ads.Util;
using UnityEngine;

namespace NordeVex.Ads
{
    public class DockyardInterstitialAd
    {
        protected Interstitial.IInterstitialAd[] m_ad_options;
        protected int m_ad_index;

        /// <summary>
        /// Receives each provider's completion outcome and reward id through onAdCompleted; set
        /// only when the constructor was given a callback.
        /// </summary>
        protected Action<RewardInterstitialOutcome, string> m_reward_callback;

        public DockyardInterstitialAd(InterstitialSettings ad_id_details, Action<RewardInterstitialOutcome, string> reward_callback = null)
        {
            if (ad_id_details == null)
            {
                throw new System.ArgumentNullException("Ad ID Details cannot be null.");
            }

            // A non-null callback selects the reward section, whose default ordering lists no iad
            // or admob entries.
            Dictionary<string, object> settings = loadSettings(reward_callback != null);

            List<Interstitial.IInterstitialAd> options = new List<Interstitial.IInterstitialAd>();
        
            List<object> ordering = settings["ordering"] as List<object>;
            if(ordering == null)
            {
                throw new AdNotValidException("No ad orders could be found.");
            }
            string id = null;
            for (int i = 0; i < ordering.Count; i++)
            {
                id = ordering[i] as string;
                // Null, non-string and empty entries are skipped.
                if (String.IsNullOrEmpty(id))
                {
                    continue;
                }
                // Matching ignores case because of the lowercasing. The else-if chain builds at
                // most one provider per entry, but a repeated key builds a second instance.
                id = id.ToLower();
                if (ad_id_details.HasAppleSupport && id.Equals(DockyardAdSettings.IAD_ADS_ID))
                {
                    options.Add(new Interstitial.AppleInterstitial(settings[DockyardAdSettings.IAD_ADS_ID] as Dictionary<string, object>));
                }
                else if (ad_id_details.HasAdmobSupport && id.Equals(DockyardAdSettings.ADMOB_ADS_ID))
                {
                    options.Add(new Interstitial.AdmobInterstitial(settings[DockyardAdSettings.ADMOB_ADS_ID] as Dictionary<string, object>, ad_id_details.AdmobID));
                }
                else if (ad_id_details.HasUnitySupport && id.Equals(DockyardAdSettings.UNITY_ADS_ID))
                {
                    options.Add(new Interstitial.UnityInterstitial(settings[DockyardAdSettings.UNITY_ADS_ID] as Dictionary<string, object>, ad_id_details.UnityGameID));
                }
                else if (ad_id_details.HasVungleSupport && id.Equals(DockyardAdSettings.VUNGLE_ADS_ID))
                {
                    options.Add(new Interstitial.VungleInterstitial(settings[DockyardAdSettings.VUNGLE_ADS_ID] as Dictionary<string, object>, ad_id_details.VungleAndroidID, ad_id_details.VungleIOSID));
                }
                else if (ad_id_details.HasAdColonySupport && id.Equals(DockyardAdSettings.ADCOLONY_ADS_ID))
                {
                    options.Add(new Interstitial.AdColonyInterstitial(settings[DockyardAdSettings.ADCOLONY_ADS_ID] as Dictionary<string, object>, ad_id_details.AdColonyIDs));
                }
            }

            m_ad_options = options.ToArray();
            options.Clear();
            options = null;

            if (m_ad_options == null || m_ad_options.Length == 0)
            {
                throw new MissingFieldException("No ads were able to be initialized. Did you pass valid ad details?");
            }

            request();

            if(reward_callback != null)
            {
                m_reward_callback += reward_callback;
                // The same handler goes on every provider, so whichever provider plays reports
                // through onAdCompleted.
                for (int i = 0; i < m_ad_options.Length; i++)
                {
                    Interstitial.IInterstitialAd ad = m_ad_options[i];
                    ad.onAdCompleted += onAdCompleted;
                }
            }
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
                // Unlike the banner wrapper, this also rechecks the current provider's support and
                // validity.
                return (IsIndexValid && CurrentAd.isLoaded() && CurrentAd.IsSupported && CurrentAd.IsValid);
            }
        }

        protected Interstitial.IInterstitialAd CurrentAd
        {
            get
            {
                return m_ad_options[m_ad_index];
            }
        }

        /// <summary>
        /// The settings getters throw InvalidOperationException when DockyardAdSettings.init has
        /// not finished.
        /// </summary>
        protected Dictionary<string, object> loadSettings(bool reward_ad)
        {
            Dictionary<string, object> ret = null;

            if (reward_ad)
            {
                ret = DockyardAdSettings.getRewardSettings();
            }
            else
            {
                ret = DockyardAdSettings.getInterstitialSettings();
            }

            if(ret == null)
            {
                throw new NullReferenceException("Could not pull settings.");
            }

            return ret;
        }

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
        /// Recursively asks each later provider to show; the first that returns true ends the
        /// search, and going past the end gives false. Validity and support are not checked for
        /// these later providers, so their own show result decides.
        /// </summary>
        protected bool tryShowNext(string ad_id = null)
        {
            m_ad_index++;

            if (!IsIndexValid)
            {
                return false;
            }

            if (!CurrentAd.show(ad_id))
            {
                return tryShowNext(ad_id);
            }
            return true;
        }

        /// <summary>
        /// With providers A, B and C, where A is current and refuses, B refuses and C accepts, the
        /// search ends at index 2 and returns true. request then resets the index.
        /// </summary>
        public bool show(string ad_id = null)
        {
            bool success = false;

            if (IsIndexValid && CurrentAd.IsSupported && CurrentAd.IsValid)
            {
                if (!CurrentAd.show(ad_id))
                {
                   success = tryShowNext(ad_id);
                }
                else
                {
                    success = true;
                }
            }
            else
            {
                 success =  tryShowNext(ad_id);
            }

            // Runs on success as well, resetting the index and reloading the first usable provider
            // if it is neither loaded nor loading.
            request();
            return success;
        }

        /// <summary>
        /// Forwards the outcome and reward id unchanged, and does nothing when no callback is
        /// stored.
        /// </summary>
        protected void onAdCompleted(RewardInterstitialOutcome outcome, string reward_id = null)
        {
            if(m_reward_callback != null)
            {
                m_reward_callback(outcome, reward_id);
            }
        }

        /// <summary>
        /// Afterwards m_ad_options is null, so IsIndexValid and IsReady are false, and show returns
        /// false without touching any provider.
        /// </summary>
        public void destroy()
        {
            for (int i = 0; i < m_ad_options.Length; i++)
            {
                m_ad_options[i].destroy();
            }

            m_ad_options = null;
            m_ad_index = -1;
            m_reward_callback = null;
        }
    }
}
