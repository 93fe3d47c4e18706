/*
 * Keeps the settings for banner, interstitial and reward ads in static dictionaries, starting from
 * built-in JSON defaults and replacing them with the server's reply. init is a coroutine that must
 * finish before any getter is called. It checks the network, posts the game and screen details,
 * parses the JSON reply and stores each section, then either shows or dismisses the CrossAppPromo
 * it was given. Each normal exit from init marks the class as initialized, so the getters then
 * return server or default settings instead of throwing. The getters hand out shallow copies, so
 * callers can change top-level entries without touching the stored ones.
 */
using UnityEngine;
using System;
using System.Net;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MiniJSON;

namespace NordeVex.Ads
{
    public class DockyardAdSettings
    {
        /// <summary>
        /// Provider keys as they appear in an ordering list and as section names in each settings
        /// object; ordering entries are lowercased before they are compared with these.
        /// </summary>
        public const string ADCOLONY_ADS_ID = "adcolony";
        public const string ADMOB_ADS_ID = "admob";
        public const string IAD_ADS_ID = "iad";
        public const string UNITY_ADS_ID = "unityads";
        public const string VUNGLE_ADS_ID = "vungle";

        protected const string URL = "http://promo.studio.example/ads/all/";
        /// <summary>
        /// Fetched only to learn whether the network is reachable; its content is ignored.
        /// </summary>
        protected const string TEST_URL = "http://www.google.com";
        protected const string BANNER = "banner";
        protected const string INTERSTITIAL = "interstitial";
        protected const string REWARD = "reward";
        protected const string PROMO = "promo";

        /// <summary>
        /// Fallbacks used until the server replies, or when a section is not an object. Each
        /// default holds an ordering list of provider keys plus one settings object per listed
        /// provider.
        /// </summary>
        protected const string BANNER_DEFAULT = "{\"ordering\":[\"iad\",\"admob\"],\"iad\":{\"auto-refresh\":true},\"admob\":{\"keywords\":[\"game\",\"gaming\",\"mobile\",\"usa\"]}}";
        protected const string INTERSTITIAL_DEFAULT = "{\"ordering\":[\"unityads\",\"adcolony\",\"iad\",\"admob\",\"vungle\"],\"iad\":{\"auto-refresh\":true},\"admob\":{\"keywords\":[\"game\",\"gaming\",\"mobile\",\"usa\"]},\"unityads\":{\"debug\":\"NONE\",\"precache\":true},\"vungle\":{\"percent-complete\":1.0,\"sound-enabled\":false},\"adcolony\":{}}";
        protected const string REWARD_DEFAULT = "{\"ordering\":[\"unityads\",\"adcolony\",\"vungle\"],\"vungle\":{\"percent-complete\":1.0,\"sound-enabled\":true},\"unityads\":{\"debug\":\"NONE\",\"precache\":true},\"adcolony\":{}}";

        /// <summary>
        /// Set by init on every normal exit, even when the server was never reached; the getters
        /// throw while it is false.
        /// </summary>
        protected static bool m_init;
        public static bool IsInit
        {
            get
            {
                return m_init;
            }
        }

        /// <summary>
        /// True only after the test download succeeds; it stays false when init exits early or the
        /// test fails.
        /// </summary>
        public static bool HasNetworkConnection
        {
            get;
            protected set;
        }

        protected static Dictionary<string, object> m_banner_settings;
        protected static Dictionary<string, object> m_interstitial_settings;
        protected static Dictionary<string, object> m_reward_settings;
        /// <summary>
        /// The static constructor loads the defaults, so every dictionary is filled before init
        /// runs.
        /// </summary>
        static DockyardAdSettings()
        {
            useDefaultValues();
        }

        public static IEnumerator init(string game_name, CrossAppPromo promo = null)
        {
            // A second call returns at once, so the promo passed to it is neither shown nor
            // disabled.
            if (m_init)
            {
                yield break;
            }

            if (String.IsNullOrEmpty(game_name))
            {
                m_init = true;
                if (promo)
                {
                    promo.disable();
                }
                // The exception is yielded as a value, not thrown, so only code that reads the
                // enumerator's Current sees it.
                yield return new System.ArgumentNullException("Must pass an actual value to the initialize function.");
                yield break;
            }

            WWW connection = new WWW(TEST_URL);
            yield return connection;

            if (String.IsNullOrEmpty(connection.error))
            {
                HasNetworkConnection = true;
                WWWForm form = new WWWForm();
                form.AddField("gid", game_name);
                form.AddField("width", Screen.width);
                form.AddField("height", Screen.height);
                // Aspect ratio as a float string; for example, 1920 by 1080 gives about 1.777778.
                form.AddField("ar", (((float)Screen.width) / Screen.height).ToString());
                form.AddField("ori", getOrientation());
                // Sends 0 when no promo has ever been shown.
                form.AddField("last_promo", "" + CrossAppPromo.LastPromo);
                form.AddField("os", "android");

                if (Debug.isDebugBuild)
                {
                    // Debug builds add a testing field holding the text of true.
                    form.AddField("testing", true.ToString());
                }

                WWW www = new WWW(DockyardAdSettings.URL, form);
                yield return www;

                // An error or an empty body keeps the current settings and dismisses the promo.
                if (!String.IsNullOrEmpty(www.error) || String.IsNullOrEmpty(www.text))
                {
                    m_init = true;
                    if (promo)
                    {
                        promo.disable();
                    }
                    yield break;
                }

                Dictionary<string, object> json = Json.Deserialize(www.text) as Dictionary<string, object>;
                if (json != null)
                {
                    // A missing section keeps the dictionary already stored; a section that is
                    // present but not a JSON object is replaced by its default.
                    if (json.ContainsKey(BANNER))
                    {
                        m_banner_settings = json[BANNER] as Dictionary<string, object>;
                        if (m_banner_settings == null)
                        {
                            useDefaultBanner();
                        }
                    }
                    if (json.ContainsKey(INTERSTITIAL))
                    {
                        m_interstitial_settings = json[INTERSTITIAL] as Dictionary<string, object>;
                        if (m_interstitial_settings == null)
                        {
                            useDefaultInterstitial();
                        }
                    }
                    if (json.ContainsKey(REWARD))
                    {
                        m_reward_settings = json[REWARD] as Dictionary<string, object>;
                        if (m_reward_settings == null)
                        {
                            useDefaultReward();
                        }
                    }
                    // Without a promo section, the promo is dismissed. When no promo object was
                    // passed, the section is ignored.
                    if (json.ContainsKey(PROMO) && promo != null)
                    {
                        Dictionary<string, object> promo_settings = json[PROMO] as Dictionary<string, object>;
                        // A promo that is not an object, lacks a key or has a time that is not a whole
                        // number is not shown, as one that is not valid.
                        if (promo_settings == null || !promo_settings.ContainsKey("url") || !promo_settings.ContainsKey("ex_ico_url") || !promo_settings.ContainsKey("store")
                            || !(promo_settings.ContainsKey("time") && promo_settings["time"] is long) || (promo_settings.ContainsKey("valid") && promo_settings["valid"] as bool? != true))
                        {
                            promo.disable();
                        }
                        else
                        {
                            // time is known to be a long here, so the nullable cast always has a
                            // value. url, ex_ico_url and store become null when their values are
                            // not strings.
                            promo.showPromo(promo_settings["url"] as string, promo_settings["ex_ico_url"] as string, promo_settings["store"] as string, (promo_settings["time"] as long?).Value);
                        }
                    }
                    else if (promo != null)
                    {
                        promo.disable();
                    }
                }
                else if (promo != null)
                {
                    promo.disable();
                }
            }
            else if (promo != null)
            {
                promo.disable();
            }
            // Both the success path and a failed network test fall through to here.
            m_init = true;
        }

        /// <summary>
        /// A blocking check: it opens TEST_URL synchronously and reports whether that worked, with
        /// any exception giving false; the client and stream are disposed either way.
        /// </summary>
        protected static bool hasConnection()
        {
            WebClient client = null;
            Stream stream = null;
            try
            {
                client = new WebClient();
                stream = client.OpenRead(TEST_URL);
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (client != null)
                {
                    client.Dispose();
                }
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
        }

        protected static string getOrientation()
        {
            // AutoRotation and any other value report portrait, the same as the two portrait
            // cases.
            switch (Screen.orientation)
            {
                case ScreenOrientation.LandscapeLeft:
                case ScreenOrientation.LandscapeRight:
                    return "landscape";
                case ScreenOrientation.Portrait:
                case ScreenOrientation.PortraitUpsideDown:
                    return "portrait";
                case ScreenOrientation.AutoRotation:
                default:
                    return "portrait";
            }
        }

        public static void enforceInitialized()
        {
            if (!m_init)
            {
                throw new InvalidOperationException("Accessing settings before initialized.");
            }
        }

        protected static void useDefaultValues()
        {
            useDefaultBanner();
            useDefaultInterstitial();
            useDefaultReward();
        }

        protected static void useDefaultBanner()
        {
            // Each reset parses a fresh dictionary, so a reset section never shares objects with
            // an earlier one.
            m_banner_settings = Json.Deserialize(BANNER_DEFAULT) as Dictionary<string, object>;
        }

        protected static void useDefaultInterstitial()
        {
            m_interstitial_settings = Json.Deserialize(INTERSTITIAL_DEFAULT) as Dictionary<string, object>;
        }

        protected static void useDefaultReward()
        {

            m_reward_settings = Json.Deserialize(REWARD_DEFAULT) as Dictionary<string, object>;
        }

        /// <summary>
        /// The copy takes only the top-level entries; nested objects such as each provider's
        /// settings are shared with the stored dictionary.
        /// </summary>
        public static Dictionary<string, object> getBannerSettings()
        {
            enforceInitialized();
            return new Dictionary<string, object>(m_banner_settings);
        }

        public static Dictionary<string, object> getInterstitialSettings()
        {
            enforceInitialized();
            return new Dictionary<string, object>(m_interstitial_settings);
        }

        public static Dictionary<string, object> getRewardSettings()
        {
            enforceInitialized();
            return new Dictionary<string, object>(m_reward_settings);
        }
    }
}
