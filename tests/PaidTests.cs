/*
 * Pairs each paid purchase with a later start. Play.RunPaid runs the game in this process with
 * purchases marked paid and returns its output. Play.Run then starts it normally on the same save
 * folder to check what was kept.
 */
using Xunit;

// The paid purchases of jobs 13, 14 and 15: in-process runs with the billing stand-in paid, each
// followed by a normal start on the same saved data.
public class PaidTests
{
	[Fact]
	public void PaidSuperFezIsUnlockedWornAndKept()
	{
		string data = Play.NewDataFolder();
		// PreviousItem from the first hat wraps to the Super Fez at the end of the list.
		string paid = Play.RunPaid(Play.Start + "click Shop\nwait 0.5\nclick PreviousItem\nclick BuyWithCash\nwait 0.5\nstate\n", data);
		Assert.Contains("[billing] purchase fez_hat: paid", paid);
		Assert.Matches("state=TITLESCREEN .* hat=FEZ ", MenuTests.Screen(paid));

		string next = Play.Run("wait 1\nstate\n", data, online: false);
		Assert.Contains("state=PREGAME score=- combo=- gems=0 best=- panels=Title shop=- cost=- hat=FEZ", next);
	}

	[Fact]
	public void PaidGemTiersAddTheirGemsWhichBuyAHatKeptOnTheNextStart()
	{
		string data = Play.NewDataFolder();
		string paid = Play.RunPaid(Play.Start + "click Shop\nwait 0.5\nclick GemShop\nwait 0.1\nclick GemTier0\nstate\nclick GemTier1\nstate\nclick GemTier2\nstate\nclick GemTier3\nstate\n"
			+ "click CloseGemShop\nwait 0.5\nclick NextItem\nclick BuyItem\nstate\nclick ExitShop\nwait 0.5\nstate\n", data);
		foreach (string tier in new[] { "tier_one", "tier_two", "tier_three", "tier_four" })
			Assert.Contains("[billing] purchase " + tier + ": paid", paid);
		// Running totals after each tier: 1500, then +4000 = 5500, +12000 = 17500, and +20000 =
		// 37500.
		foreach (int gems in new[] { 1500, 5500, 17500, 37500 })
			Assert.Contains("gems=" + gems + " best=- panels=GemShop ", paid);
		// Buying the 50-gem Fancy Pants leaves 37500 − 50 = 37450.
		Assert.Contains("gems=37450 best=- panels=Shop shop=\"Fancy Pants\" cost=UNLOCKED hat=TOPHAT", paid);
		// Some achievement report must reach progress 100 after the hat purchase.
		Assert.Matches("\\[social\\] achievement \\S+ progress 100", paid);
		Assert.Matches("state=TITLESCREEN .* hat=TOPHAT ", MenuTests.Screen(paid));

		string next = Play.Run("wait 1\nstate\nclick Shop\nwait 0.5\nstate\n", data, online: false);
		// Gems and hat both come back from the save folder on the next start.
		Assert.Contains("state=PREGAME score=- combo=- gems=37450 best=- panels=Title shop=- cost=- hat=TOPHAT", next);
		Assert.Contains("shop=\"Fancy Pants\" cost=UNLOCKED hat=TOPHAT", next);
	}

	[Fact]
	public void PaidAdRemovalHidesTheButtonIsRestoredAndKeepsTheBannerAwayOnTheNextStart()
	{
		string data = Play.NewDataFolder();
		// The second RemoveAds click must find no button, and Restore must report the ad removal.
		string paid = Play.RunPaid(Play.Start + "click RemoveAds\nwait 0.5\nstate\nclick RemoveAds\nclick Settings\nclick Restore\n", data);
		Assert.Contains("[billing] purchase remove_ads: paid", paid);
		Assert.Contains("ads_removed=true", paid);
		Assert.Contains("[click] RemoveAds not found", paid);
		Assert.Contains("[billing] restore: remove_ads", paid);

		// This start is online, so ads initialize; the missing banner shows that the removal was
		// kept.
		string next = Play.Run(Play.Start + "state\nclick RemoveAds\n", data);
		Assert.Contains("[ads] unity ads initialized", next);
		Assert.DoesNotContain("admob banner", next);
		Assert.Contains("ads_removed=true", next);
		Assert.Contains("[click] RemoveAds not found", next);
	}
}
