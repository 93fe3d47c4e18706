/*
 * Platform banner backend: creates a view for an ad unit at a position, loads a request, then
 * shows, hides or destroys it.
 */
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    interface IGoogleMobileAdsBannerClient
    {
		void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);
        void LoadAd(AdRequest request);
		void ShowBannerView();
        void HideBannerView();
        void DestroyBannerView();
    }
}
