/*
 * Wraps a Google Mobile Ads BannerView behind the IBannerAd base class. setup works out the
 * banner's pixel size from screen size and dpi, gathers keywords from the settings dictionary and
 * creates the view hidden. init requests the first ad, and the event handlers track whether one
 * has loaded. A failed load requests again at once through reload, and destroy unhooks the
 * handlers, releases the view and marks the wrapper invalid.
 */
using UnityEngine;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using GoogleMobileAds;

namespace NordeVex.Ads.Banner{
public class AdmobBanner : IBannerAd {
	protected const string TEST_DEVICE_ID = "YOUR_TEST_DEVICE_ID";
	
	protected const string KEYWORD_ID = "keywords";

	protected bool m_loaded = false;
	protected Vector2 m_size = Vector2.zero;
	
	protected BannerView m_banner;
	protected string m_ad_id;
	protected string[] m_keywords;

	public AdmobBanner(Dictionary<string, object> settings, Util.BannerPosition position, params string[] ids) : base(settings, position, ids) {}
	#region overrides
	
	protected override bool RequiresArgs { get { return true; } }
	
	public override bool IsSupported { get { return true; } }
	
	public override Vector2 Size { get { return m_size; } }
	
	#region IBannerAd implementation

	protected override void setup (Dictionary<string, object> settings, params string[] ids)
	{
		// Width is the full screen width in pixels.
		this.m_size.x = Screen.width; // always full width
		
		// adjust to device dpi and convert to dp value
		float deviceHeight = 1f*Screen.height/(Screen.dpi/160f);
		
		// google logic to determine banner height
		if (deviceHeight > 720f) {
			this.m_size.y = 90;
		} else if (deviceHeight >= 400) {
			// Example: 1920 px tall at 480 dpi gives 1920 / 3 = 640 dp, so the 50 dp branch;
			// scaled back, that is ceil(50 * 3) = 150 px.
			this.m_size.y = 50;
		} else {
			this.m_size.y = 32;
		}
		
		// adjust to device dpi
		this.m_size.y = Mathf.Ceil(this.m_size.y*(Screen.dpi/160f));
		
		// adding keyword support
		if (settings.ContainsKey(KEYWORD_ID)){
			List<object> tmp_keywords = settings[KEYWORD_ID] as List<object>;
			// Entries that are null, empty or not strings all fail the as-string test and are
			// removed. This changes the list held in settings.
			tmp_keywords.RemoveAll(o => string.IsNullOrEmpty(o as string));

			m_keywords = new string[tmp_keywords.Count];
			
			for (int i=0; i<tmp_keywords.Count; i++) {
				m_keywords[i] = tmp_keywords[i] as string;
			}
		} else {
			this.m_keywords = new string[0];
		}
		
		// Only the first id is used, so at least one must be given.
		this.m_ad_id = ids[0];
		
		// create the banner, hide it, request an ad
		this.m_banner = new BannerView(m_ad_id, AdSize.SmartBanner, getPosition());
		this.IsLoading = true;
		this.m_is_valid = true;
		// The view is created hidden, so nothing shows until show is called.
		m_banner.Hide();
	}
	
	#endregion
	
	protected AdPosition getPosition(){
		switch(this.m_position){
		case Util.BannerPosition.BOTTOM:
			return GoogleMobileAds.Api.AdPosition.Bottom;
		case Util.BannerPosition.TOP:
			return GoogleMobileAds.Api.AdPosition.Top;
		default:
			return GoogleMobileAds.Api.AdPosition.Bottom;
		}
	}
	
	protected AdRequest requestGoogleAd(){
		AdRequest.Builder reqBuilder = new AdRequest.Builder();
		
		// In debug mode the request lists test devices.
		if (IBannerAd.m_is_debug) {
			reqBuilder.AddTestDevice (TEST_DEVICE_ID);
			reqBuilder.AddTestDevice(AdRequest.TestDeviceSimulator);
			reqBuilder.AddTestDevice("test");
		}
		
		AdRequest request = reqBuilder.Build();
		
		// "android" and "google" always come first, ahead of the configured keywords.
		request.Keywords.Add("android");
		request.Keywords.Add("google");
		// add any other keywords
		for (int i = 0; i<m_keywords.Length; i++) {
			request.Keywords.Add (m_keywords[i]);
		}
		
		return request;
	}
	
	protected override void init ()
	{
		// begin loading
		this.m_banner.LoadAd(requestGoogleAd());
	}
	
	protected override void hookupCallbacks ()
	{
		m_banner.AdLoaded += onAdLoaded;
		m_banner.AdFailedToLoad += onAdFailedToLoad;
		m_banner.AdOpened += onAdOpened;
		m_banner.AdClosing += onAdClosing;
		m_banner.AdClosed += onAdClosed;
		m_banner.AdLeftApplication += onAdLeftApplication;
	}
	
	protected override void unhookCallbacks ()
	{
		if (this.IsValid) {
			m_banner.AdLoaded -= onAdLoaded;
			m_banner.AdFailedToLoad -= onAdFailedToLoad;
			m_banner.AdOpened -= onAdOpened;
			m_banner.AdClosing -= onAdClosing;
			m_banner.AdClosed -= onAdClosed;
			m_banner.AdLeftApplication -= onAdLeftApplication;
		}
	}
	
	public override void show ()
	{
		enforceValidity();
		m_banner.Show();
	}
	
	public override void hide ()
	{
		enforceValidity();
		m_banner.Hide();
	}
	
	public override bool isLoaded ()
	{
		return this.m_loaded;
	}
	
	public override void reload ()
	{
		enforceValidity();
		// Requests again only when no ad is loaded, so a loaded banner is kept.
		if (!this.isLoaded()) {
			m_loaded = false;
			this.m_banner.LoadAd(requestGoogleAd());
			IsLoading = true;
		}
	}
	
	public override void destroy ()
	{
		unhookCallbacks();
		m_banner.Destroy();
		// Clears references so a destroyed wrapper holds no view or settings.
		m_banner = null;
		m_keywords = null;
		m_ad_id = null;
		m_loaded = false;
		m_is_valid = false;
	}
	
	#endregion
	
	#region callbacks
	
	protected void onAdLeftApplication (object sender, System.EventArgs e)
	{
	}
	
	protected void onAdClosed (object sender, System.EventArgs e)
	{
	}
	
	protected void onAdClosing (object sender, System.EventArgs e)
	{
	}
	
	protected void onAdOpened (object sender, System.EventArgs e)
	{
	}
	
	protected void onAdFailedToLoad (object sender, AdFailedToLoadEventArgs e)
	{
		this.m_loaded = false;
		this.IsLoading = false;
		// m_loaded is false here, so reload always sends a new request, and each failure leads to
		// another request.
		this.reload();
	}
	
	protected void onAdLoaded (object sender, System.EventArgs e)
	{
		// Marks the banner ready, which makes reload skip further requests.
		this.m_loaded = true;
		this.IsLoading = false;
	}
	
	#endregion
}

}
