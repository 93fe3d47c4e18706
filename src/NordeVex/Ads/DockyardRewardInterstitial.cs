/*
 * Plays reward ads through a DockyardInterstitialAd built with a reward callback, using a copy of
 * the settings with iad and AdMob turned off. show picks the reward id, either the one it is given
 * or a random one from the rewards passed at construction, and stores that show's callback. When a
 * provider completes, giveItemOnClose forwards the outcome and reward id to that callback.
 */
using NordeVex.Ads.Interstitial;
using NordeVex.Ads.Util;
using System;

namespace NordeVex.Ads
{
    public class DockyardRewardInterstitial
    {
        protected DockyardInterstitialAd m_interstitial;

        protected string[] m_rewards;

        protected Action<RewardInterstitialOutcome, string> m_reward_callback;

        protected bool m_rewards_item = true;
        public bool HasRewardItems
        {
            get
            {
                return m_rewards_item;
            }
        }

        public DockyardRewardInterstitial(InterstitialSettings ad_id_details, params string[] rewards)
        {
            // A copy: the caller's settings keep their providers for other ads.
            ad_id_details = ad_id_details.clone();
            ad_id_details.HasAppleSupport = false;
            ad_id_details.AdmobAndroidID = null;
            ad_id_details.AdmobIOSID = null;

            // Passing giveItemOnClose as the callback makes the wrapper use the reward section of
            // the settings.
            m_interstitial = new DockyardInterstitialAd(ad_id_details, giveItemOnClose);

            // With no rewards, HasRewardItems is false and show sends a null reward id unless the
            // caller supplies one.
            if (rewards == null || rewards.Length == 0)
            {
                m_rewards_item = false;
            }
            m_rewards = rewards;

        }

        public bool show(string reward_id = null, Action<RewardInterstitialOutcome, string> reward_callback = null)
        {
            // Each show replaces the stored callback, and a call without one clears it, so
            // completions from that show reach no callback.
            m_reward_callback = null;
            if (reward_callback != null)
            {
                m_reward_callback = reward_callback;
            }

            if (String.IsNullOrEmpty(reward_id))
            {
                // Range with int bounds excludes the maximum, so any index from 0 to Length-1 can
                // be picked.
                reward_id = m_rewards != null && m_rewards.Length > 0 ? m_rewards[UnityEngine.Random.Range(0, m_rewards.Length)] : null;
            }

            return m_interstitial.show(reward_id);
        }

        protected void giveItemOnClose(RewardInterstitialOutcome outcome, string reward_id)
        {
            if (m_reward_callback != null)
            {
                m_reward_callback(outcome, reward_id);
            }
        }
    }
}
