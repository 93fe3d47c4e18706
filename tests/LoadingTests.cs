/*
 * Runs the game as its own process through Play.Run and checks the lines it prints. It is started
 * once online with every service and once offline. It is also started twice on one save folder for
 * the promo.
 */
using Xunit;

// Jobs 1 and 2: the loading screen, with the ad server stand-in (./play) and without a network.
public class LoadingTests
{
	/// <summary>
	/// Screen points the scripts touch: one closes the promo, the other opens its store page.
	/// </summary>
	const string CLOSE_PROMO = "touch 900 540\n";
	const string PROMO_IMAGE = "touch 640 360\n";

	[Fact]
	public void StartUpReachesTheGameWithServicesOnlineAndWithoutAdsOffline()
	{
		string online = Play.Run("wait 1\nstate\n" + CLOSE_PROMO + "wait 1\nstate\n");
		Assert.Contains("screen: state=LOADING text=LOADING.", online);
		Assert.Contains("[analytics] session started", online);
		Assert.Contains("[social] Play Games activated", online);
		Assert.Contains("[billing] products: remove_ads $1.99, fez_hat $0.99", online);
		Assert.Contains("[ads] admob banner loaded", online);
		Assert.Contains("[ads] unity ads initialized", online);
		Assert.Contains("[scene] Game", online);

		string offline = Play.Run("wait 1\nstate\n", online: false);
		Assert.Contains("[scene] Game", offline);
		Assert.DoesNotContain("[ads]", offline);
		Assert.Contains("screen: state=PREGAME", offline);
	}

	[Fact]
	public void PromoWaitsForATouchOpensTheStoreAndIsNotShownTwice()
	{
		// Both runs share this folder, so the second run finds the promo already shown.
		string data = Play.NewDataFolder();
		string first = Play.Run("wait 2\nstate\n" + PROMO_IMAGE + "wait 1\nstate\n", data);
		Assert.Contains("state=LOADING text=LOADING. panels=Promo", first);
		Assert.Contains("[url] https://play.google.com/store/apps/details?id=com.example.othergame", first);
		Assert.Contains("[scene] Game", first);

		string second = Play.Run("wait 1\nstate\n", data);
		Assert.DoesNotContain("panels=Promo", second);
		Assert.Contains("[scene] Game", second);
	}
}
