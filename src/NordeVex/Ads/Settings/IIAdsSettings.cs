/*
 * Settings contract with a read-write flag for Apple platform support.
 */
namespace NordeVex.Ads.Settings {
	public interface IIAdsSettings {
		bool HasAppleSupport { get; set; }
	}
}
