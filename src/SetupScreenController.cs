/*
 * Runs the loading screen. It cycles a loading label, loads the next level in the background with
 * activation held back, and starts the analytics session and the ad setup with cross-promotion.
 * When the promotion finishes, Play Games is activated and the store is initialized. The store's
 * completion callback then reads the ad-removal flag and creates the ads. The level is shown only
 * after both the promotion and the ad creation have finished, and whichever finishes last triggers
 * the switch.
 */
using UnityEngine;
using System.Collections;

using NordeVex.Encryption;
using NordeVex.Ads;
using NordeVex.Ads.Util;

using GoogleMobileAds.Api;

using GooglePlayGames;

using UnityEngine.UI;

public class SetupScreenController : MonoBehaviour
{
	private string[] m_loading_text_messages = new string[] {"LOADING", "LOADING.", "LOADING..", "LOADING..."};
	public Text m_loading_text;

	public GameObject m_statue_graphic;
	public CrossAppPromo m_cross_app_promo;

	private int m_loading_text_period_count = 0;

	private bool m_promo_finished;
	private bool m_init_finished;
	private AsyncOperation m_level_loading;

	private string[] m_ios_product_ids = new string[]{
		"Remove_Ads",
		"FezHat",
		"TierOne",
		"tiertwo",
		"tierthree",
		"tierfour",
	};

	private string[] m_andriod_product_ids = new string[]{
		"remove_ads",
		"fez_hat",
		"tier_one",
		"tier_two",
		"tier_three",
		"tier_four",
	};

	public int m_target_frame_rate = 60;
	public const string GAME_ID = "Bounce";

	public string m_next_level;
	public GameObject m_google_analytics;

	private void Awake() {
		// This is set in Awake, before Start and the store callback, so the encrypted reads and
		// writes below use this token.
		Encryption.SetToken ("" + GAME_ID + "|YOUR_ENCRYPTION_TOKEN");	

		// A value of zero or less leaves the platform's default frame rate.
		if (m_target_frame_rate > 0) {
			Application.targetFrameRate = m_target_frame_rate;
		}

		// Keeps the analytics object alive through the level load, so the session started here
		// survives the switch.
		DontDestroyOnLoad(m_google_analytics.gameObject);

		// Subscribed in Awake and removed in OnDestroy, so the static event never calls into a
		// destroyed screen.
		IAPStoreFront.init_completed += onStoreInitComplete;
	}

	private void Start() {
		// Places the statue at a random x between -4.3 and 4.3, keeping y and z.
		m_statue_graphic.transform.position = new Vector3 (Random.Range (-4.3f, 4.3f), m_statue_graphic.transform.position.y, m_statue_graphic.transform.position.z);
		InvokeRepeating ("updateLoadingText", 0f, 0.25f);

		StartCoroutine (initializeAdsAndTransition ());
	}

	private void OnDestroy() {
		IAPStoreFront.init_completed -= onStoreInitComplete;
		CrossAppPromo.promo_finished -= promoFinished;
	}

	private void onStoreInitComplete() {
		setupAdRemoval ();
		loadAds ();
	}

	private void updateLoadingText() {
		// The count starts at 0, but the first call comes at once and moves it to 1, so LOADING.
		// shows first; after index 3 it wraps back to 0.
		m_loading_text_period_count = (m_loading_text_period_count + 1) % m_loading_text_messages.Length;
		m_loading_text.text = m_loading_text_messages [m_loading_text_period_count];
	}

	private IEnumerator initializeAdsAndTransition() {
		// Subscribed before the promo init starts, so its finish event is not missed.
		CrossAppPromo.promo_finished += promoFinished;

		m_level_loading = Application.LoadLevelAsync (m_next_level);
		// With activation disabled, the load waits before switching scenes until tryLevelSwitch
		// sets it to true.
		m_level_loading.allowSceneActivation = false;

		m_google_analytics.GetComponent<GoogleAnalyticsV3> ().StartSession ();

		yield return StartCoroutine (DockyardAdSettings.init (GAME_ID, m_cross_app_promo));
	}

	private void promoFinished() {
		m_promo_finished = true;
		PlayGamesPlatform.Activate();

		IAPStoreFront.Instance.initStore();

		tryLevelSwitch();
	}

	private void tryLevelSwitch() {
		// All four conditions must hold; checking that allowSceneActivation is false makes any
		// later call a no-op once the switch is made.
		if (m_level_loading != null && m_level_loading.allowSceneActivation == false && m_promo_finished && m_init_finished) {
			m_level_loading.allowSceneActivation = true;
		}
	}

	private void setupAdRemoval() {
		// Once removed, ads stay removed: the flag is ORed with the stored value, and any nonzero
		// stored value counts.
		GameManager.AdsRemoved = GameManager.AdsRemoved || (0 != (int)Encryption.ReadEncrypted<int> ("REMOVED_ADS", 0));
		Encryption.WriteEncrypted ("REMOVED_ADS", GameManager.AdsRemoved ? "1" : "0");
	}

	private void loadAds() {
		// Without a network, no ads are created, yet init still finishes below so the level can
		// open.
		if(DockyardAdSettings.HasNetworkConnection) {
			if(!GameManager.AdsRemoved) {
				GameManager.m_banner = new DockyardBannerAd(new BannerSettings {
					AdmobAndroidID = "YOUR_ADMOB_ANDROID_BANNER_ID",
					AdmobIOSID = "YOUR_ADMOB_IOS_BANNER_ID",

					HasAppleSupport = true,
				}, BannerPosition.BOTTOM);

				// The banner starts hidden; this screen never shows it.
				GameManager.m_banner.hide();

				GameManager.m_interstitial = new DockyardIterativeInterstitial(new InterstitialSettings {
					AdmobAndroidID = "YOUR_ADMOB_ANDROID_INTERSTITIAL_ID",
					AdmobIOSID = "YOUR_ADMOB_IOS_INTERSTITIAL_ID",

					AdColonyAndroidIDs = new string[]{
						"version:1.0,store:google",
						"YOUR_ADCOLONY_ANDROID_APP_ID",
						"YOUR_ADCOLONY_ANDROID_ZONE_ID_1",
						"YOUR_ADCOLONY_ANDROID_ZONE_ID_2",
					},

					AdColonyIOSIDs = new string[]{
						"version:1.0",
						"YOUR_ADCOLONY_IOS_APP_ID",
						"YOUR_ADCOLONY_IOS_ZONE_ID_1",
						"YOUR_ADCOLONY_IOS_ZONE_ID_2",
					},

					UnityAndroidGameID = "YOUR_UNITY_ADS_ANDROID_GAME_ID",
					UnityIOSGameID = "YOUR_UNITY_ADS_IOS_GAME_ID",

					VungleAndroidID = "YOUR_VUNGLE_ANDROID_APP_ID",
					VungleIOSID = "YOUR_VUNGLE_IOS_APP_ID",

					HasAppleSupport = true,
				}, 5);
			}

			// The rewarded video is created even when ads are removed.
			GameManager.m_reward_interstitial = new DockyardRewardInterstitial(new InterstitialSettings {
				AdColonyAndroidIDs = new string[]{
					"version:1.0,store:google",
					"YOUR_ADCOLONY_ANDROID_APP_ID",
					"YOUR_ADCOLONY_ANDROID_ZONE_ID_1",
					"YOUR_ADCOLONY_ANDROID_ZONE_ID_2",
				},

				AdColonyIOSIDs = new string[]{
					"version:1.0",
					"YOUR_ADCOLONY_IOS_APP_ID",
					"YOUR_ADCOLONY_IOS_ZONE_ID_1",
					"YOUR_ADCOLONY_IOS_ZONE_ID_2",
				},

				UnityAndroidGameID = "YOUR_UNITY_ADS_ANDROID_GAME_ID",
				UnityIOSGameID = "YOUR_UNITY_ADS_IOS_GAME_ID",

				VungleAndroidID = "YOUR_VUNGLE_ANDROID_APP_ID",
				VungleIOSID = "YOUR_VUNGLE_IOS_APP_ID",
			});
		}

		m_init_finished = true;
		tryLevelSwitch();
	}
}
