/*
 * Plays the menus through Play.Run scripts, mostly offline. It reads the "screen:" line each state
 * command prints, along with the tagged log lines. Tests of persistence run again on the same save
 * folder. The tests under the rules section instead build single components in this process, or
 * use the shared Play.Game scene.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

// Jobs 13 to 21: the hat shop, gem shop, ad removal, settings, leaderboard, share, rate dialog,
// quit and development builds, unpaid (the paid purchases are in PaidTests).
public class MenuTests
{
	// The line printed by the last state command, and its value NAME=N.
	internal static string Screen(string output)
	{
		// Last picks the most recent state; it throws if no screen line was printed.
		return Regex.Matches(output, "screen: .*").Last().Value;
	}

	internal static int Value(string output, string name)
	{
		// The leading space stops name= from matching the tail of a longer name. A value of "-"
		// fails \d+, leaving an empty group that int.Parse rejects.
		return int.Parse(Regex.Match(Screen(output), " " + name + "=(\\d+)").Groups[1].Value);
	}

	/// <summary>
	/// Each entry is name|cost|hat, in the order the shop pages through them; only the seventeenth
	/// has a money price.
	/// </summary>
	static readonly string[] HATS = {
		"Amphibiana Jones|UNLOCKED|BASIC", "Fancy Pants|50|TOPHAT", "Court Jester|100|JESTER", "Not A Cat|200|STRIPED",
		"Aye Captain|300|PIRATE", "Streamer Pal|400|SSUNDEE", "Level 30 Wizard|600|WIZARD", "Royal Crown|800|CROWN",
		"Crafty|1000|STEVE", "Viking Raider|1000|VIKING", "Dunce|1000|DUNCE", "Derp Streamer Pal|1500|DERP_SSUNDEE",
		"Royal Guard|2000|BEARSKIN", "Fire Fighter|2500|FIREMAN", "Safety First|3000|HARDHAT", "Party Time|4000|PARTY",
		"Super Fez|$0.99|FEZ",
	};

	[Fact]
	public void HatShopBrowsesAllHatsSendsThePoorToTheGemShopAndExitsWearingTheLastOwned()
	{
		string data = Play.NewDataFolder();
		// Seventeen NextItem clicks from the first hat go all the way round the list back to it.
		string output = Play.Run(Play.Start + "click Shop\nwait 0.5\nstate\n" + string.Concat(Enumerable.Repeat("click NextItem\nstate\n", 17))
			+ "click PreviousItem\nstate\nclick BuyWithCash\nwait 0.5\nstate\n"
			+ "click NextItem\nclick NextItem\nclick BuyItem\nwait 0.1\nstate\nclick CloseGemShop\nwait 0.5\nstate\nclick ExitShop\nwait 0.5\nstate\n", data, online: false);
		// Every screen line with a shop field becomes one name|cost|hat entry, comparable with
		// HATS.
		string[] shown = Regex.Matches(output, "shop=\"([^\"]*)\" cost=(\\S+) hat=(\\S+)")
			.Select(m => m.Groups[1].Value + "|" + m.Groups[2].Value + "|" + m.Groups[3].Value).ToArray();
		// All 17 forward and round to the first, back to the Super Fez (still locked after the unpaid
		// purchase), then the Fancy Pants when the gem shop closes.
		Assert.Equal(HATS.Concat(new[] { HATS[0], HATS[16], HATS[16], HATS[1] }), shown);
		Assert.Contains("[state] INGAMESHOP", output);
		Assert.Contains("[billing] purchase fez_hat: unpaid", output);
		// From the Super Fez, two NextItem clicks reach the 50-gem Fancy Pants; with no gems,
		// BuyItem opens the gem shop.
		Assert.Contains("gems=0 best=- panels=GemShop ", output);
		Assert.Matches("state=TITLESCREEN .* hat=BASIC ", Screen(output));

		// The second run on the same folder shows the first hat again, with the basic hat worn.
		string next = Play.Run("wait 1\nstate\nclick Shop\nwait 0.5\nstate\n", data, online: false);
		Assert.Contains("state=PREGAME score=- combo=- gems=0 best=- panels=Title shop=- cost=- hat=BASIC", next);
		Assert.Contains("shop=\"Amphibiana Jones\" cost=UNLOCKED hat=BASIC", next);
	}

	[Fact]
	public void GemShopOpensAndClosesAndAnUnpaidTierChangesNothing()
	{
		// Tier buttons count from zero, so GemTier2 buys tier_three.
		string output = Play.Run(Play.Start + "click Shop\nwait 0.5\nclick GemShop\nwait 0.1\nstate\nclick GemTier2\nwait 0.1\nstate\nclick CloseGemShop\nwait 0.5\nstate\n", online: false);
		Assert.Contains("[billing] purchase tier_three: unpaid", output);
		// One screen line before the purchase and one after it, both with no gems.
		Assert.Equal(2, Regex.Matches(output, "state=INGAMESHOP score=- combo=- gems=0 best=- panels=GemShop ").Count);
		Assert.Matches("state=INGAMESHOP .* panels=Shop shop=\"Amphibiana Jones\" ", Screen(output));
	}

	[Fact]
	public void UnpaidAdRemovalKeepsTheAdsAndRestoreGivesNothingBack()
	{
		string output = Play.Run(Play.Start + "click RemoveAds\nwait 0.5\nstate\nclick Settings\nclick Restore\nclick CloseSettings\nwait 0.5\nclick RemoveAds\n");
		// Two unpaid purchases (the button stays), the banner shown before them and never hidden.
		string[] parts = output.Split("[billing] purchase remove_ads: unpaid");
		// Three pieces means exactly two unpaid purchases; parts[1] is everything between them.
		Assert.Equal(3, parts.Length);
		Assert.Contains("[ads] admob banner shown", parts[0]);
		Assert.DoesNotContain("[ads] admob banner hidden", parts[1] + parts[2]);
		// The state printed after the first purchase still has ads in place.
		Assert.Contains("ads_removed=false", parts[1]);
		Assert.Contains("[billing] restore: nothing to restore", parts[1]);
	}

	[Fact]
	public void SettingsMuteSoundAndMusicAndTheNextStartRestoresThem()
	{
		string data = Play.NewDataFolder();
		string output = Play.Run(Play.Start + "click Settings\nstate\nclick SoundToggle\nclick MusicToggle\nclick CloseSettings\nwait 0.5\nstate\n", data, online: false);
		Assert.Contains("state=SETTINGS score=- combo=- gems=0 best=- panels=Settings ", output);
		Assert.Contains("[analytics] event Configuration / Toggle Sound Effects / True / 0", output);
		Assert.Contains("[analytics] event Configuration / Toggle Music / True / 0", output);
		Assert.Contains("state=TITLESCREEN score=- combo=- gems=0 best=- panels=Title ", output);

		// The game's start sets the toggles from the saved settings, which mutes again.
		string next = Play.Run("wait 1\n", data, online: false);
		// Only the output before the PREGAME state, which is the start itself, is searched.
		string start = next.Substring(0, next.IndexOf("[state] PREGAME"));
		Assert.Contains("[analytics] event Configuration / Toggle Sound Effects / True / 0", start);
		Assert.Contains("[analytics] event Configuration / Toggle Music / True / 0", start);
	}

	[Fact]
	public void LeaderboardShowsTheScoresReported()
	{
		string output = Play.Run(Play.Start + "click Leaderboard\n" + Play.Round("NoThanks") + "click Leaderboard\n", online: false);
		Assert.Contains("[social] leaderboard: no scores", output);
		// Builds "board: score" from the reported score line, the form the leaderboard line must
		// print.
		string score = Regex.Match(output, "\\[social\\] score (\\d+) reported to (\\S+)").Result("$2: $1");
		Assert.Contains("[social] leaderboard " + score + "\n", output);
	}

	[Fact]
	public void ShareTakesAScreenshotAndSharesTheLastScore()
	{
		string data = Play.NewDataFolder();
		string output = Play.Run(Play.Start + Play.Round("NoThanks") + "state\nclick Share\n", data, online: false);
		// The screenshot is written into the save folder.
		string image = Path.Combine(data, "screenshot.png");
		Assert.True(File.Exists(image));
		// The shared text carries the score from the last state command and the screenshot path.
		Assert.Contains("[share] I scored " + Value(output, "score") + " in Bounce! Can you beat it? " + image + "\n", output);
	}

	[Fact]
	public void RateDialogRateOpensTheStoreLaterDoesNothingAndNeverStopsThePrompts()
	{
		string data = Play.NewDataFolder();
		// By the option list the dialog prints, 1 is Rate, 2 is Later and 0 is Never.
		string output = Play.Run(Play.Start + "click Rate\nanswer 1\nclick Rate\nanswer 2\nclick Rate\nanswer 0\nclick Rate\n", data, online: false);
		string[] dialogs = output.Split("[dialog] Rate Us!: ");
		// Four pieces means three dialogs, so the fourth click, after Never, shows none.
		Assert.Equal(4, dialogs.Length);
		Assert.Contains("[url] market://details?id=com.dockyard.bounce", dialogs[1]);
		Assert.DoesNotContain("[url]", dialogs[2]);
		Assert.DoesNotContain("[url]", dialogs[3]);
		Assert.Contains("[0] Never [1] Rate [2] Later", dialogs[3]);

		// A new start on the same folder still keeps the Never answer.
		string next = Play.Run(Play.Start + "click Rate\n", data, online: false);
		Assert.Contains("[click] Rate\n", next);
		Assert.DoesNotContain("[dialog]", next);
	}

	[Fact]
	public void QuitStopsTheSessionWithRoundsAndGemsAndSavesThem()
	{
		string data = Play.NewDataFolder();
		// Thirty taps at half-second steps keep the round going long enough to pick up gems.
		string output = Play.Run(Play.Start + "click Play\n" + Play.Taps(30) + "state\nquit\n", data, online: false);
		Assert.Matches("state=RUNNING .* gems=[1-9]", output);
		int gems = Value(output, "gems");
		// Nothing may follow these lines: two exit events report the gems held and one round, then
		// the session stops.
		Assert.EndsWith("[analytics] event Metagame / Game Exit / Gems on Exit / " + gems
			+ "\n[analytics] event Metagame / Game Exit / Rounds Played / 1\n[analytics] session stopped\n", output);

		string next = Play.Run("wait 1\nstate\n", data, online: false);
		// The gems collected are read back on the next start.
		Assert.Contains("state=PREGAME score=- combo=- gems=" + gems + " ", next);
		Assert.Contains("ads_removed=false", next);
	}

	[Fact]
	public void DevelopmentBuildCyclesAbilitiesAndOnlyItHasTheDebugControls()
	{
		const string DEBUG = "click Settings\nclick ClearPurchases\nclick ClearData\n";
		// Four Ability clicks between five state commands, ending back at None.
		string development = Play.Run(Play.Start + "state\n" + string.Concat(Enumerable.Repeat("click Ability\nstate\n", 4)) + DEBUG, args: "--development", online: false);
		Assert.Equal(new[] { "None", "Dash", "Smash", "Dash and Smash", "None" },
			Regex.Matches(development, "screen: .* ability=(.*)").Select(m => m.Groups[1].Value));
		string release = Play.Run(Play.Start + "click Ability\n" + DEBUG + "state\n", online: false);
		// A release build prints no ability, and all three debug buttons are missing.
		Assert.EndsWith(" ability=-", Screen(release));
		foreach (string name in new[] { "Ability", "ClearPurchases", "ClearData" })
		{
			Assert.Contains("[click] " + name + "\n", development);
			Assert.Contains("[click] " + name + " not found", release);
		}
	}

	// Rules under the jobs above.

	[Fact]
	public void SavedShopIndexWrapsAndAnOwnedFezShowsNeitherPriceNorBuyButton()
	{
		// Saved index 33 wraps round the 17 hats to 16, the Super Fez, which is also saved as
		// owned.
		string data = Play.Saved("shopIndex", "33", "Super Fez", "true");

		string output = Play.Run(Play.Start + "state\nclick Shop\nwait 0.5\nstate\nclick BuyWithCash\nclick BuyItem\n", data, online: false);
		Assert.Contains("state=PREGAME score=- combo=- gems=0 best=- panels=Title shop=- cost=- hat=FEZ", output);
		Assert.Contains("panels=Shop shop=\"Super Fez\" cost=- hat=FEZ", output);
		// The hat is owned, so neither buy button exists.
		Assert.Contains("[click] BuyWithCash not found", output);
		Assert.Contains("[click] BuyItem not found", output);
	}

	[Fact]
	public void GemShopRefusesTiersOutsideZeroToThree()
	{
		// Added while inactive, so Awake does not run, and purchaseGems is called on the bare
		// component.
		var holder = new GameObject("GemShop");
		holder.SetActive(false);
		GemShopController shop = holder.AddComponent<GemShopController>();
		// Only tiers 0 to 3 exist; 4 and -1 are out of range.
		Assert.Throws<IndexOutOfRangeException>(() => shop.purchaseGems(4));
		Assert.Throws<IndexOutOfRangeException>(() => shop.purchaseGems(-1));
	}

	// A hat bought while nobody is signed in: the report fails, so the achievement stays unearned
	// (and unsaved) until a later report succeeds.
	[Fact]
	public void AnAchievementCountsAsEarnedOnlyOnceItsReportSucceeded()
	{
		BounceAchievementManager achievements = Play.Game.Value.m_achievements;
		FieldInfo earned = typeof(BounceAchievementManager).GetField("m_hat_complete", BindingFlags.Instance | BindingFlags.NonPublic);
		ISocialPlatform signedIn = Social.Active;
		// With no social platform active, the report fails. finally restores the signed-in
		// platform even if the call throws.
		Social.Active = null;
		try { achievements.reportHatComplete(); }
		finally { Social.Active = signedIn; }
		Assert.False((bool)earned.GetValue(achievements));

		// The same report, repeated with the platform back, succeeds and sets the flag.
		achievements.reportHatComplete();
		Assert.True((bool)earned.GetValue(achievements));
	}

	static RateManager rateManager(RateManager.RateInterval interval, long custom)
	{
		// Kept inactive while the fields are set, so Awake and OnEnable, run by SetActive(true),
		// see these values.
		var holder = new GameObject("RateManager");
		holder.SetActive(false);
		RateManager rate = holder.AddComponent<RateManager>();
		rate.m_interval = interval;
		rate.m_rate_interval = custom;
		holder.SetActive(true);
		return rate;
	}

	[Fact]
	public void RatePromptWaitsForItsIntervalAndASavedNeverAllowsOnlyForcedPrompts()
	{
		// A fresh save folder with prefs cleared, so no earlier prompt time or answer is read.
		Environment.SetEnvironmentVariable("BOUNCE_DATA", Play.NewDataFolder());
		PlayerPrefs.DeleteAll();
		// DateTime ticks are 100 ns, so one minute is 60 × 10,000,000 = 600,000,000 ticks.
		const long MINUTE = 60L * 10000000L;
		var intervals = new (RateManager.RateInterval, long)[] {
			(RateManager.RateInterval.HOURLY, 60 * MINUTE), (RateManager.RateInterval.DAILY, 24 * 60 * MINUTE),
			(RateManager.RateInterval.WEEKLY, 7 * 24 * 60 * MINUTE), (RateManager.RateInterval.CUSTOM, 5 * MINUTE),
		};
		foreach (var (interval, length) in intervals)
		{
			RateManager rate = rateManager(interval, 5 * MINUTE);
			// Each preset replaces the custom length passed in; CUSTOM keeps the five minutes.
			Assert.Equal(length, rate.m_rate_interval);
			Assert.False(rate.isRatePromptTime());  // the first start counts as a prompt
			// One minute short of the interval gives false; one minute past it gives true.
			rate.m_last_prompt = DateTime.Now.Ticks - length + MINUTE;
			Assert.False(rate.isRatePromptTime());
			rate.m_last_prompt = DateTime.Now.Ticks - length - MINUTE;
			Assert.True(rate.isRatePromptTime());
		}

		PlayerPrefs.SetInt("RateSelection", -1);  // "Never", answered at an earlier start
		RateManager never = rateManager(RateManager.RateInterval.DAILY, 0);
		// Tick zero is long past, so only the saved Never can hold the prompt back.
		never.m_last_prompt = 0;
		TextWriter console = Console.Out;
		var output = new StringWriter();
		// Console output is captured to see whether a dialog is printed.
		Console.SetOut(output);
		try
		{
			never.showRatePopup();
			Assert.Equal("", output.ToString());
			// A forced prompt shows even after Never.
			never.showRatePopup(true);
		}
		finally
		{
			Console.SetOut(console);
			PlayerPrefs.DeleteAll();
		}
		Assert.StartsWith("[dialog] Rate Us!", output.ToString());
		Assert.False(never.isRatePromptTime());  // a forced prompt is a prompt too
	}
}
