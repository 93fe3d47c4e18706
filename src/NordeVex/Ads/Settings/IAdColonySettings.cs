/*
 * Settings contract telling whether AdColony is enabled, plus its ID list.
 */
namespace NordeVex.Ads.Settings {
	public interface IAdColonySettings {

		bool HasAdColonySupport { get; }
		string[] AdColonyIDs { get; }
	}
}
