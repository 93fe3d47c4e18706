// Stand-in for the Google Mobile Ads (AdMob) Unity plug-in: banner views and interstitials that load
// when asked (AdLoaded at once), print "[ads] ..." when shown or hidden, and open and close at once
// when an interstitial is shown. AdPosition and Gender come from src/GoogleMobileAds/Api.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();

		private AdSize()
		{
		}
	}

	public class AdRequest
	{
		public const string TestDeviceSimulator = "SIMULATOR";

		public List<string> Keywords { get; private set; }

		private AdRequest()
		{
			// Builder has no way to add keywords here, so Keywords is always empty.
			Keywords = new List<string>();
		}

		public class Builder
		{
			/// <summary>
			/// The device id is ignored; in the plug-in it marks a device that receives test ads.
			/// </summary>
			public Builder AddTestDevice(string deviceId)
			{
				return this;
			}

			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
	}

	public class BannerView
	{
		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
		public event EventHandler<EventArgs> AdOpened;
		public event EventHandler<EventArgs> AdClosing;
		public event EventHandler<EventArgs> AdClosed;
		public event EventHandler<EventArgs> AdLeftApplication;

		readonly string m_ad_unit_id;
		readonly AdPosition m_position;
		bool m_visible;

		/// <summary>
		/// adSize is ignored in this stub.
		/// </summary>
		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			m_ad_unit_id = adUnitId;
			m_position = position;
		}

		/// <summary>
		/// AdLoaded is raised inside this call, where the plug-in raises it later from the native
		/// side.
		/// </summary>
		public void LoadAd(AdRequest request)
		{
			Console.WriteLine("[ads] admob banner loaded (" + m_ad_unit_id + ", keywords: " + string.Join(", ", request.Keywords) + ")");
			if (AdLoaded != null) {
				AdLoaded(this, EventArgs.Empty);
			}
		}

		public void Show()
		{
			if (!m_visible) {
				m_visible = true;
				Console.WriteLine("[ads] admob banner shown (" + m_position + ")");
			}
		}

		public void Hide()
		{
			if (m_visible) {
				m_visible = false;
				Console.WriteLine("[ads] admob banner hidden");
			}
		}

		public void Destroy()
		{
			Hide();
		}
	}

	public class InterstitialAd
	{
		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
		public event EventHandler<EventArgs> AdOpened;
		public event EventHandler<EventArgs> AdClosing;
		public event EventHandler<EventArgs> AdClosed;
		public event EventHandler<EventArgs> AdLeftApplication;

		readonly string m_ad_unit_id;
		bool m_loaded;

		public InterstitialAd(string adUnitId)
		{
			m_ad_unit_id = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			m_loaded = true;
			Console.WriteLine("[ads] admob interstitial loaded (" + m_ad_unit_id + ")");
			if (AdLoaded != null) {
				AdLoaded(this, EventArgs.Empty);
			}
		}

		public bool IsLoaded()
		{
			return m_loaded;
		}

		// An interstitial is shown once; the player closes it at once.
		public void Show()
		{
			if (!m_loaded) {
				Console.WriteLine("[ads] admob interstitial not shown: not loaded");
				return;
			}
			m_loaded = false;
			Console.WriteLine("[ads] admob interstitial shown (" + m_ad_unit_id + ")");
			if (AdOpened != null) {
				AdOpened(this, EventArgs.Empty);
			}
			if (AdClosing != null) {
				AdClosing(this, EventArgs.Empty);
			}
			if (AdClosed != null) {
				AdClosed(this, EventArgs.Empty);
			}
		}

		public void Destroy()
		{
			m_loaded = false;
		}
	}
}
