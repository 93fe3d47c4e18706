/*
 * Settings contract exposing whether Unity Ads is enabled and its game ID.
 */
namespace NordeVex.Ads.Settings {
	public interface IUnityAdsSettings {

		bool HasUnitySupport { get; }
		string UnityGameID { get; }
	}
}
