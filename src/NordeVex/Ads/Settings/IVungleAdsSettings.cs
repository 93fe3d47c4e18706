/*
 * Vungle settings contract: a support flag plus separately settable Android and iOS IDs.
 */
namespace NordeVex.Ads.Settings {
	public interface IVungleAdsSettings {

		bool HasVungleSupport { get; }
		string VungleAndroidID { get; set; }
		string VungleIOSID { get; set; }
	}
}
