/*
 * Settings contract exposing whether Admob is enabled and its ad ID.
 */
namespace NordeVex.Ads.Settings {
	public interface IAdmobSettings {

		bool HasAdmobSupport { get; }
		string AdmobID { get; }
	}
}
