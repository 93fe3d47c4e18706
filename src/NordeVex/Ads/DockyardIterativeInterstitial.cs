/*
 * Shows an interstitial once every RequiredCount calls to increaseCounter, using a
 * DockyardInterstitialAd built without a reward callback.
 */
using System;
using NordeVex.Ads.Util;

namespace NordeVex.Ads
{
    public class DockyardIterativeInterstitial
    {
        protected int m_count;
        public int Count
        {
            get
            {
                return m_count;
            }
        }

        protected int m_required_count = 3;

        public int RequiredCount
        {
            get
            {
                return m_required_count;
            }
        }

        public bool IsCountMet
        {
            get
            {
                return m_count >= RequiredCount;
            }
        }

        protected DockyardInterstitialAd m_interstitial;

        public DockyardIterativeInterstitial(InterstitialSettings ad_id_settings, int required_count = 3)
        {
            // Zero or a negative count throws before any interstitial is built.
            m_required_count = required_count;
            if (RequiredCount <= 0)
            {
                throw new ArgumentException("Required Count must be greater than 0.");
            }

            m_interstitial = new DockyardInterstitialAd(ad_id_settings);

        }

        public bool increaseCounter()
        {
            bool success = false;

            // With the default of 3, the third call reaches the count and tries to show. A failed
            // show keeps the count, so every later call retries until one succeeds and resets it
            // to 0.
            m_count++;

            if (IsCountMet)
            {
                success = m_interstitial.show();

                if (success)
                {
                    resetCount();
                }
            }

            return success;
        }

        public void resetCount()
        {
            m_count = 0;
        }
    }
}
