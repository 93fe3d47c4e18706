/*
 * Screen edge for a banner ad: the top or bottom of the screen.
 */
namespace NordeVex.Ads.Util {
	public enum BannerPosition {
		TOP,
		BOTTOM
	}
}
